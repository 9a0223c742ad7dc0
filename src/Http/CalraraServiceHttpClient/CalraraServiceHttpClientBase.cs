using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.Http.Common;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Http.Internal;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;

namespace Calrara.Fx.Http.CalraraServiceHttpClient
{
    /// <summary>
    /// A client of one platform service: its HttpClient comes from the service id, and every
    /// request carries the service's credentials and the context request configurations.
    /// </summary>
    public abstract class CalraraServiceHttpClientBase : IServiceHttpClient, ICalraraServiceConfigurationOptions
    {
        private readonly IEnumerable<IAsyncHttpCalraraContextRequestConfiguration> asyncContextRequestConfigurations;
        private readonly IEnumerable<IHttpCalraraContextRequestConfiguration> contextRequestConfigurations;
        private readonly AsyncLazy<HttpClient> httpClient;

        protected CalraraServiceHttpClientBase(HttpClientFactoryForCalraraServiceFunc httpClientFunc,
            IEnumerable<IAsyncHttpCalraraContextRequestConfiguration> asyncContextRequestConfigurations,
            IEnumerable<IHttpCalraraContextRequestConfiguration> contextRequestConfigurations,
            IHttpRequestConfiguration<CalraraCurrentServiceCredentials> serviceCredentials,
            IHttpRequestConfiguration<IncludeUserCredentials> currentUserCredentials,
            ICalraraScopedContext calraraScopedContext)
        {
            this.asyncContextRequestConfigurations = asyncContextRequestConfigurations;
            this.contextRequestConfigurations = contextRequestConfigurations;
            ServiceCredentials = serviceCredentials;
            CurrentUserCredentials = currentUserCredentials;
            CalraraScopedContext = calraraScopedContext;
            httpClient = new AsyncLazy<HttpClient>(async () =>
            {
                var client = httpClientFunc(CalraraServiceId);
                await DefaultHttpClientConfigurationAsync(client);
                return client;
            });
        }

        /// <summary>
        /// The id of the platform service this client calls.
        /// </summary>
        protected abstract Guid CalraraServiceId { get; }

        /// <summary>
        /// The scoped context of the request this client serves.
        /// </summary>
        protected ICalraraScopedContext CalraraScopedContext { get; }

        /// <inheritdoc/>
        public IHttpRequestConfiguration<CalraraCurrentServiceCredentials> ServiceCredentials { get; }

        /// <inheritdoc/>
        public IHttpRequestConfiguration<IncludeUserCredentials> CurrentUserCredentials { get; }

        /// <inheritdoc/>
        public string UniqueServiceName => CalraraServiceId.ToString();

        /// <summary>
        /// Built on first use, once per instance.
        /// </summary>
        public async ValueTask<HttpClient> HttpClientAsync() => await httpClient;

        /// <summary>
        /// A new configuration on every call: the service credentials, then every context request
        /// configuration.
        /// </summary>
        public virtual async ValueTask<HttpRequestConfiguration> HttpRequestConfigurationAsync()
        {
            var result = new HttpRequestConfiguration();
            result.Add(ServiceCredentials.GetRequestConfig());
            foreach (var contextRequestConfiguration in contextRequestConfigurations)
                result.Add(contextRequestConfiguration.GetRequestConfig());
            foreach (var asyncContextRequestConfiguration in asyncContextRequestConfigurations)
                result.Add(await asyncContextRequestConfiguration.GetRequestConfigAsync());

            return result;
        }

        /// <summary>
        /// Sets the Calrara user agent and asks for JSON.
        /// </summary>
        protected virtual Task DefaultHttpClientConfigurationAsync(HttpClient clientToConfigure)
        {
            clientToConfigure.DefaultRequestHeaders.AddCalraraUserAgent();
            clientToConfigure.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return Task.CompletedTask;
        }
    }
}
