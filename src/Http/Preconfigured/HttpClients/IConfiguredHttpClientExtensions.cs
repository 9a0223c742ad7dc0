/*
 * Adds a POST without a body to any configured client by passing null content to that client's own
 * PostAsync.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Calrara.Fx.Http.Preconfigured.HttpClients
{
    public static class IConfiguredHttpClientExtensions
    {
        /// <summary>
        /// Sends a POST without a body.
        /// </summary>
        public static ValueTask<HttpResponseMessage> PostAsync(this IConfiguredHttpClient configuredHttpClient, string requestUri, TimeSpan? timeout = null)
        {
            return configuredHttpClient.PostAsync(requestUri, null, timeout);
        }
    }
}
