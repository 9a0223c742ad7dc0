/*
 * Turns the service's request configuration plus a recorded chain of changes into an
 * HttpRequestMessage, and sends it through the service's HttpClient. Control runs through one
 * path: the verb helpers call the private SendAsync, which calls CreateRequestAsync and then the
 * public SendAsync. CreateRequestAsync asks the service for its configuration, runs every change
 * in order and then writes query parameters, headers and cookies onto the request. The With
 * overloads build each change as an async delegate. The caching POST also goes through
 * CreateRequestAsync, so its cache key sees exactly the headers and URI that would be sent.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using Calrara.Fx.Http.Common;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;

namespace Calrara.Fx.Http
{
    /// <summary>
    /// A client that keeps the changes made to the request configuration as a list and replays it
    /// on the service's own configuration each time a request is built, so sources are read at
    /// that moment. Every change returns a new client of the same service and leaves this one as
    /// it was, so a client shared by a scope is never changed by one of its users.
    /// </summary>
    internal class ConfiguredHttpClient<T> : IConfiguredHttpClient<T>, IResponseCachingHttpClient where T : class, IServiceHttpClient
    {
        /// <summary>
        /// Static in a generic class, so there is one cache per closed type T, shared by every
        /// client of that service; entries live as long as the TTL given to the caching POST.
        /// </summary>
        private static readonly MemoryCache ResponseCache = new(new MemoryCacheOptions());

        private readonly T service;
        /// <summary>
        /// Replayed in the order added, so a later Remove* undoes an earlier Add*; being immutable,
        /// derived clients share this prefix without seeing each other's additions.
        /// </summary>
        private readonly ImmutableList<Func<HttpRequestConfiguration, ValueTask>> changes;

        /// <summary>
        /// Starts with no changes, so requests carry the service's configuration as it comes.
        /// </summary>
        public ConfiguredHttpClient(T service) : this(service, ImmutableList<Func<HttpRequestConfiguration, ValueTask>>.Empty)
        {
        }

        private ConfiguredHttpClient(T service, ImmutableList<Func<HttpRequestConfiguration, ValueTask>> changes)
        {
            this.service = service;
            this.changes = changes;
        }

        /// <summary>
        /// Casts the service with 'as', so the result is null when the service does not implement
        /// TOptions.
        /// </summary>
        public TOptions GetServiceImplemenationInterface<TOptions>() where TOptions : class => service as TOptions;

        public async ValueTask<HttpRequestMessage> CreateRequestAsync(string requestUri, HttpMethod method)
        {
            // The changes modify the configuration the service returns, each seeing the result of
            // all earlier ones.
            var config = await service.HttpRequestConfigurationAsync();
            foreach (var change in changes)
                await change(config);

            // Each key can have several values, each written as its own escaped pair, and a null
            // value becomes empty; for example a: ["1", "x y"] gives "a=1&a=x%20y".
            var query = string.Join("&", config.QueryParameters.SelectMany(p => p.Value.Select(v => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(v ?? ""))));
            if (query.Length > 0)
                requestUri += (requestUri.Contains('?') ? "&" : "?") + query;

            // RelativeOrAbsolute lets a relative route resolve against the HttpClient's
            // BaseAddress when sent.
            var request = new HttpRequestMessage(method, new Uri(requestUri, UriKind.RelativeOrAbsolute));
            foreach (var (name, values) in config.Headers)
                request.Headers.TryAddWithoutValidation(name, values);
            if (config.Cookies.Any())
                request.Headers.TryAddWithoutValidation("Cookie", string.Join("; ", config.Cookies.SelectMany(c => c.Value.Select(v => c.Key + "=" + v))));

            return request;
        }

        public async ValueTask<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead, TimeSpan? timeout = null)
        {
            var client = await service.HttpClientAsync();
            // Without a timeout the token never cancels, but HttpClient's own Timeout still
            // applies, so the shorter limit wins.
            using var cancellation = timeout.HasValue ? new CancellationTokenSource(timeout.Value) : new CancellationTokenSource();
            return await client.SendAsync(request, httpCompletionOption, cancellation.Token);
        }

        /// <summary>
        /// GET is the only verb helper that passes a completion option through.
        /// </summary>
        public ValueTask<HttpResponseMessage> GetAsync(string requestUri, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead, TimeSpan? timeout = null)
            => SendAsync(requestUri, HttpMethod.Get, null, timeout, httpCompletionOption);

        public ValueTask<HttpResponseMessage> DeleteAsync(string requestUri, TimeSpan? timeout = null) => SendAsync(requestUri, HttpMethod.Delete, null, timeout);

        /// <summary>
        /// Serialized with Newtonsoft; null settings mean its defaults.
        /// </summary>
        public ValueTask<HttpResponseMessage> PostAsJsonAsync<TValue>(string requestUri, TValue value, JsonSerializerSettings jsonSerializerSettings = null, TimeSpan? timeout = null)
            => SendAsync(requestUri, HttpMethod.Post, Json(value, jsonSerializerSettings), timeout);

        public ValueTask<HttpResponseMessage> PutAsJsonAsync<TValue>(string requestUri, TValue value, JsonSerializerSettings jsonSerializerSettings = null, TimeSpan? timeout = null)
            => SendAsync(requestUri, HttpMethod.Put, Json(value, jsonSerializerSettings), timeout);

        public ValueTask<HttpResponseMessage> PatchAsJsonAsync<TValue>(string requestUri, TValue value, JsonSerializerSettings jsonSerializerSettings = null, TimeSpan? timeout = null)
            => SendAsync(requestUri, HttpMethod.Patch, Json(value, jsonSerializerSettings), timeout);

        /// <summary>
        /// Non-string content is read and re-wrapped as UTF-8 JSON, so its original content headers
        /// are lost; null passes through as a POST without a body.
        /// </summary>
        public async ValueTask<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, TimeSpan? timeout = null)
            => await SendAsync(requestUri, HttpMethod.Post, await AsJsonAsync(content), timeout);

        public async ValueTask<HttpResponseMessage> PutAsync(string requestUri, HttpContent content, TimeSpan? timeout = null)
            => await SendAsync(requestUri, HttpMethod.Put, await AsJsonAsync(content), timeout);

        public async ValueTask<HttpResponseMessage> PatchAsync(string requestUri, HttpContent content, TimeSpan? timeout = null)
            => await SendAsync(requestUri, HttpMethod.Patch, await AsJsonAsync(content), timeout);

        /// <summary>
        /// Answers a POST from a cache of successful responses kept for the given time, keyed by
        /// the service, the full request (URI, headers) and the body.
        /// </summary>
        public async ValueTask<HttpResponseMessage> PostAsJsonAsync<TValue>(string requestUri, TValue value, TimeSpan cacheTimeToLive, JsonSerializerSettings jsonSerializerSettings, TimeSpan? timeout)
        {
            // The key is built from the request as it would be sent, so any change that alters a
            // header or query parameter gives a different cache entry.
            var json = JsonConvert.SerializeObject(value, jsonSerializerSettings);
            var request = await CreateRequestAsync(requestUri, HttpMethod.Post);
            // Joins type name, final URI with query, every header as name:values (the Cookie
            // header included) and the body with newlines; two requests differing only in a token
            // header get separate entries.
            var key = string.Join("\n", typeof(T).FullName, request.RequestUri, string.Join("\n", request.Headers.Select(h => h.Key + ":" + string.Join(",", h.Value))), json);

            // The tuple stores status, body text and media type rather than the response, since a
            // response's content is disposed with it.
            if (!ResponseCache.TryGetValue(key, out (System.Net.HttpStatusCode Status, string Body, string MediaType) cached))
            {
                // The body is attached only on a miss, so a hit never sends anything.
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                // Disposes the real response once read; callers always get a message rebuilt from
                // the tuple.
                using var response = await SendAsync(request, timeout: timeout);
                cached = (response.StatusCode, await response.Content.ReadAsStringAsync(), response.Content.Headers.ContentType?.MediaType);
                // Failed responses are returned but not stored, so the next identical call goes to
                // the server again.
                if (!response.IsSuccessStatusCode)
                    return Response(cached);

                // The TTL counts from now, so an entry expires cacheTimeToLive after the first
                // successful call, however often it is hit.
                ResponseCache.Set(key, cached, cacheTimeToLive);
            }
            return Response(cached);
        }

        /// <summary>
        /// Builds a new message on every call so each caller owns its content; other headers are
        /// not kept, the charset is always UTF-8 and a missing media type becomes application/json.
        /// </summary>
        private static HttpResponseMessage Response((System.Net.HttpStatusCode Status, string Body, string MediaType) cached)
            => new(cached.Status) { Content = new StringContent(cached.Body, Encoding.UTF8, cached.MediaType ?? "application/json") };

        /// <summary>
        /// Shared by every verb helper; content may be null.
        /// </summary>
        private async ValueTask<HttpResponseMessage> SendAsync(string requestUri, HttpMethod method, HttpContent content, TimeSpan? timeout, HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead)
        {
            var request = await CreateRequestAsync(requestUri, method);
            request.Content = content;
            return await SendAsync(request, httpCompletionOption, timeout);
        }

        private static StringContent Json<TValue>(TValue value, JsonSerializerSettings settings)
            => new(JsonConvert.SerializeObject(value, settings), Encoding.UTF8, "application/json");

        /// <summary>
        /// StringContent and null are passed on as they are; other content is read fully.
        /// </summary>
        private static async ValueTask<HttpContent> AsJsonAsync(HttpContent content)
            => content is null or StringContent ? content : new StringContent(await content.ReadAsStringAsync(), Encoding.UTF8, "application/json");

        /// <summary>
        /// Returns a new client over the same service with the change appended; this client's list
        /// stays as it was.
        /// </summary>
        private IConfiguredHttpClient With(Func<HttpRequestConfiguration, ValueTask> change) => new ConfiguredHttpClient<T>(service, changes.Add(change));

        /// <summary>
        /// Adapts a synchronous change to the async chain.
        /// </summary>
        private IConfiguredHttpClient With(Action<HttpRequestConfiguration> change) => With(config => { change(config); return ValueTask.CompletedTask; });

        /// <summary>
        /// The source is read only when the change runs, that is at each CreateRequestAsync, not
        /// when With is called.
        /// </summary>
        private IConfiguredHttpClient With(Func<ValueTask<HttpRequestConfiguration>> source, Action<HttpRequestConfiguration, HttpRequestConfiguration> change)
            => With(async config => change(config, await source()));

        private static Func<ValueTask<HttpRequestConfiguration>> Source(IHttpRequestConfiguration source) => () => ValueTask.FromResult(source.GetRequestConfig());

        private static Func<ValueTask<HttpRequestConfiguration>> Source(IAsyncHttpRequestConfiguration source) => source.GetRequestConfigAsync;

        /// <summary>
        /// Each overwrite flag is handed to config.Add for its own section.
        /// </summary>
        private IConfiguredHttpClient AddConfiguration(Func<ValueTask<HttpRequestConfiguration>> source, bool overWriteHeaders, bool overWriteQueryParmeters, bool overWriteCookies)
            => With(source, (config, added) => config.Add(added, overWriteHeaders, overWriteQueryParmeters, overWriteCookies));

        /// <summary>
        /// The lambda holds a reference to requestConfig, so changes made to that object later show
        /// up in later requests.
        /// </summary>
        public IConfiguredHttpClient AddHttpRequestConfiguration(HttpRequestConfiguration requestConfig, bool overWriteHeaders = false, bool overWriteQueryParmeters = false, bool overWriteCookies = false)
            => With(config => config.Add(requestConfig, overWriteHeaders, overWriteQueryParmeters, overWriteCookies));

        public IConfiguredHttpClient AddHttpRequestConfiguration(IHttpRequestConfiguration requestConfig, bool overWriteHeaders = false, bool overWriteQueryParmeters = false, bool overWriteCookies = false)
            => AddConfiguration(Source(requestConfig), overWriteHeaders, overWriteQueryParmeters, overWriteCookies);

        public IConfiguredHttpClient AddHttpRequestConfiguration(IAsyncHttpRequestConfiguration requestConfig, bool overWriteHeaders = false, bool overWriteQueryParmeters = false, bool overWriteCookies = false)
            => AddConfiguration(Source(requestConfig), overWriteHeaders, overWriteQueryParmeters, overWriteCookies);

        /// <summary>
        /// Drops every recorded change, earlier Remove* calls included, leaving only the service's
        /// own configuration.
        /// </summary>
        public IConfiguredHttpClient ClearHttpRequestConfiguration() => new ConfiguredHttpClient<T>(service);

        /// <summary>
        /// Acts at its place in the chain: it removes what the service or earlier changes put in,
        /// and a later Add puts it back.
        /// </summary>
        public IConfiguredHttpClient RemoveHttpRequestConfiguration(HttpRequestConfiguration requestConfig) => With(config => config.Remove(requestConfig));

        public IConfiguredHttpClient RemoveHttpRequestConfiguration(IHttpRequestConfiguration requestConfig) => With(Source(requestConfig), (config, removed) => config.Remove(removed));

        public IConfiguredHttpClient RemoveHttpRequestConfiguration(IAsyncHttpRequestConfiguration requestConfig) => With(Source(requestConfig), (config, removed) => config.Remove(removed));

        public IConfiguredHttpClient AddHeaders(HttpRequestConfigurationHeaders headers, bool overWrite = false) => With(config => config.Headers.Add(headers, overWrite));

        public IConfiguredHttpClient AddHeaders(IHttpRequestConfiguration requestConfigToAddHeadersFrom, bool overWrite = false)
            => With(Source(requestConfigToAddHeadersFrom), (config, added) => config.Headers.Add(added.Headers, overWrite));

        public IConfiguredHttpClient AddHeaders(IAsyncHttpRequestConfiguration requestConfigToAddHeadersFrom, bool overWrite = false)
            => With(Source(requestConfigToAddHeadersFrom), (config, added) => config.Headers.Add(added.Headers, overWrite));

        /// <summary>
        /// The names array is captured; an empty array makes the change do nothing.
        /// </summary>
        public IConfiguredHttpClient RemoveHeaders(params string[] headerNames) => With(config => Array.ForEach(headerNames, name => config.Headers.Remove(name)));

        public IConfiguredHttpClient RemoveHeaders(IHttpRequestConfiguration removeRequestConfigHeaders)
            => With(Source(removeRequestConfigHeaders), (config, removed) => config.Headers.Remove(removed.Headers));

        public IConfiguredHttpClient RemoveHeaders(IAsyncHttpRequestConfiguration removeRequestConfigHeaders)
            => With(Source(removeRequestConfigHeaders), (config, removed) => config.Headers.Remove(removed.Headers));

        /// <summary>
        /// Also clears the headers the service itself supplied; changes added after this one still
        /// add theirs.
        /// </summary>
        public IConfiguredHttpClient RemoveAllHeaders() => With(config => config.Headers.Clear());

        public IConfiguredHttpClient AddQueryParameters(HttpRequestConfigurationQueryParameters queryParameters, bool overWrite = false) => With(config => config.QueryParameters.Add(queryParameters, overWrite));

        /// <summary>
        /// Adds one name with one value; overWrite is passed to the section's Add.
        /// </summary>
        public IConfiguredHttpClient AddQueryParameters(string paramName, string paramValue, bool overWrite = false)
            => With(config => config.QueryParameters.Add(paramName, paramValue, overWrite));

        public IConfiguredHttpClient AddQueryParameters(IHttpRequestConfiguration requestConfigToAddQueryFrom, bool overWrite = false)
            => With(Source(requestConfigToAddQueryFrom), (config, added) => config.QueryParameters.Add(added.QueryParameters, overWrite));

        public IConfiguredHttpClient AddQueryParameters(IAsyncHttpRequestConfiguration requestConfigToAddQueryFrom, bool overWrite = false)
            => With(Source(requestConfigToAddQueryFrom), (config, added) => config.QueryParameters.Add(added.QueryParameters, overWrite));

        /// <summary>
        /// An empty list of names removes nothing.
        /// </summary>
        public IConfiguredHttpClient RemoveQueryParameters(params string[] queryParamNames) => With(config => Array.ForEach(queryParamNames, name => config.QueryParameters.Remove(name)));

        public IConfiguredHttpClient RemoveQueryParameters(IHttpRequestConfiguration removeRequestConfigQueryParams)
            => With(Source(removeRequestConfigQueryParams), (config, removed) => config.QueryParameters.Remove(removed.QueryParameters));

        public IConfiguredHttpClient RemoveQueryParameters(IAsyncHttpRequestConfiguration removeRequestConfigQueryParams)
            => With(Source(removeRequestConfigQueryParams), (config, removed) => config.QueryParameters.Remove(removed.QueryParameters));

        /// <summary>
        /// Also removes the service's own query parameters.
        /// </summary>
        public IConfiguredHttpClient RemoveAllQueryParameters() => With(config => config.QueryParameters.Clear());

        public IConfiguredHttpClient AddCookies(HttpRequestConfigurationCookies cookies, bool overWrite = false) => With(config => config.Cookies.Add(cookies, overWrite));

        public IConfiguredHttpClient AddCookies(IHttpRequestConfiguration requestConfigToAddCookiesFrom, bool overWrite = false)
            => With(Source(requestConfigToAddCookiesFrom), (config, added) => config.Cookies.Add(added.Cookies, overWrite));

        public IConfiguredHttpClient AddCookies(IAsyncHttpRequestConfiguration requestConfigToAddCookiesFrom, bool overWrite = false)
            => With(Source(requestConfigToAddCookiesFrom), (config, added) => config.Cookies.Add(added.Cookies, overWrite));

        /// <summary>
        /// An empty list of names removes nothing.
        /// </summary>
        public IConfiguredHttpClient RemoveCookies(params string[] cookieNames) => With(config => Array.ForEach(cookieNames, name => config.Cookies.Remove(name)));

        public IConfiguredHttpClient RemoveCookies(IHttpRequestConfiguration removeRequestConfigCookies)
            => With(Source(removeRequestConfigCookies), (config, removed) => config.Cookies.Remove(removed.Cookies));

        public IConfiguredHttpClient RemoveCookies(IAsyncHttpRequestConfiguration removeRequestConfigCookies)
            => With(Source(removeRequestConfigCookies), (config, removed) => config.Cookies.Remove(removed.Cookies));

        /// <summary>
        /// Also removes the service's own cookies; later changes can add cookies again.
        /// </summary>
        public IConfiguredHttpClient RemoveAllCookies() => With(config => config.Cookies.Clear());
    }

    /// <summary>
    /// A client that can answer a POST from its response cache.
    /// </summary>
    internal interface IResponseCachingHttpClient
    {
        /// <summary>
        /// The TimeSpan cacheTimeToLive parameter keeps this apart from the ordinary
        /// PostAsJsonAsync overload of IConfiguredHttpClient.
        /// </summary>
        ValueTask<HttpResponseMessage> PostAsJsonAsync<TValue>(string requestUri, TValue value, TimeSpan cacheTimeToLive, JsonSerializerSettings jsonSerializerSettings, TimeSpan? timeout);
    }
}
