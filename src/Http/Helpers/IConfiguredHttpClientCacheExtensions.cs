using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Calrara.Fx.Http.Preconfigured.HttpClients;

namespace Calrara.Fx.Http.Helpers
{
    public static class IConfiguredHttpClientCacheExtensions
    {
        /// <summary>
        /// Sends a POST whose successful response is kept for <paramref name="cacheTimeToLive"/>;
        /// the same request within that time gets the kept response, so changes on the server
        /// can show up that much later.
        /// </summary>
        public static ValueTask<HttpResponseMessage> PostAsJsonAsync<T>(this IConfiguredHttpClient configuredHttpClient, string requestUri, T value, TimeSpan cacheTimeToLive, JsonSerializerSettings jsonSerializerSettings = null, TimeSpan? timeout = null)
        {
            return configuredHttpClient is IResponseCachingHttpClient cachingClient
                ? cachingClient.PostAsJsonAsync(requestUri, value, cacheTimeToLive, jsonSerializerSettings, timeout)
                : configuredHttpClient.PostAsJsonAsync(requestUri, value, jsonSerializerSettings, timeout);
        }
    }
}
