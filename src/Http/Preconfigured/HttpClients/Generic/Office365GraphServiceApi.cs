using System;
using System.Net.Http;
using System.Threading.Tasks;
using Calrara.Fx.Http.CalraraServiceHttpClient;
using Calrara.Fx.Http.Common;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Http.Internal;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations.Async;

namespace Calrara.Fx.Http.Preconfigured.HttpClients.Generic
{
    /// <summary>
    /// The client of Microsoft Graph, an external service reached through the generic client
    /// factory. Its requests carry no credentials until RunAsAppOnly or RunAsCurrentUser adds one
    /// of the two bearer token configurations.
    /// </summary>
    public class Office365GraphServiceApi : IServiceHttpClient, IOfficeGraphServiceApiConfigurationOptions
    {
        /// <summary>
        /// The Graph endpoint the routes are relative to.
        /// </summary>
        public const string GraphBaseAddress = "https://graph.microsoft.com/v1.0/";

        private readonly AsyncLazy<HttpClient> httpClient;

        public Office365GraphServiceApi(HttpClientFactoryForGenricServiceFunc httpClientFunc,
            IAsyncHttpRequestConfiguration<Office365GraphAppOnlyAuth> appOnlyAuth,
            IAsyncHttpRequestConfiguration<Office365GraphCurrentUserAuth> currentUserCredentials)
        {
            Office365GraphAppOnlyAuth = appOnlyAuth;
            CurrentUserCredentials = currentUserCredentials;
            httpClient = new AsyncLazy<HttpClient>(() => Task.FromResult(httpClientFunc(UniqueServiceName, client => client.BaseAddress = new Uri(GraphBaseAddress))));
        }

        /// <inheritdoc/>
        public IAsyncHttpRequestConfiguration<Office365GraphAppOnlyAuth> Office365GraphAppOnlyAuth { get; }

        /// <inheritdoc/>
        public IAsyncHttpRequestConfiguration<Office365GraphCurrentUserAuth> CurrentUserCredentials { get; }

        /// <inheritdoc/>
        public string UniqueServiceName => nameof(Office365GraphServiceApi);

        /// <summary>
        /// Built on first use, once per instance.
        /// </summary>
        public async ValueTask<HttpClient> HttpClientAsync() => await httpClient;

        /// <summary>
        /// Empty: the credentials come from the configuration RunAsAppOnly or RunAsCurrentUser adds.
        /// </summary>
        public ValueTask<HttpRequestConfiguration> HttpRequestConfigurationAsync() => ValueTask.FromResult(new HttpRequestConfiguration());
    }
}
