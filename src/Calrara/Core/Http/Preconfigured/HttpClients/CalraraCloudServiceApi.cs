/*
 * An HTTP client for the cloud API service that adds application credentials and tenant details to
 * every request configuration. The constructor passes the base empty lists of context request
 * configurations, together with the injected service and user credential configurations and the
 * scoped context. HttpRequestConfigurationAsync first takes the configuration the base builds,
 * then adds a client id and secret as headers and the Azure tenant id, plus the tenant id when one
 * is set, as query parameters. DefaultHttpClientConfigurationAsync only defers to the base.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.Http;
using Calrara.Fx.Http.Common;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Http.Internal;
using Calrara.Fx.Http.CalraraServiceHttpClient;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;
using Calrara.Fx.Models.AppSettings;
using Calrara.Fx.Models.Deployments;

namespace Calrara.Core.Http.Preconfigured.HttpClients
{
    public class CalraraCloudServiceApi : CalraraServiceHttpClientBase
    {
        /// <summary>
        /// Binds this client to the cloud API entry of the shared service constants.
        /// </summary>
        protected override Guid CalraraServiceId => Calrara.Fx.Models.SharedConstants.CalraraServices.CloudApi.Id;

        /// <summary>
        /// An options monitor, so CurrentValue reflects reloaded settings and each request
        /// configuration reads the latest credentials.
        /// </summary>
        private IOptionsMonitor<CalraraAppSettings> CalraraAppSettings { get; }
        /// <summary>
        /// The two empty lists mean this client supplies no context request configurations of its
        /// own.
        /// </summary>
        public CalraraCloudServiceApi(HttpClientFactoryForCalraraServiceFunc httpClientFunc,
            IOptionsMonitor<CalraraAppSettings> calraraAppSettings,
            IHttpRequestConfiguration<CalraraCurrentServiceCredentials> serviceCredentials,
            IHttpRequestConfiguration<IncludeUserCredentials> currentUserCredentials,
            ICalraraScopedContext calraraScopedContext)
            : base(httpClientFunc,
                new List<IAsyncHttpCalraraContextRequestConfiguration>(),
                new List<IHttpCalraraContextRequestConfiguration>(),
                serviceCredentials,
                currentUserCredentials,
                calraraScopedContext)
        {
            CalraraAppSettings = calraraAppSettings;
        }

        
        /// <summary>
        /// Adds nothing beyond the base configuration.
        /// </summary>
        protected override async Task DefaultHttpClientConfigurationAsync(HttpClient clientToConfigure)
        {
            await base.DefaultHttpClientConfigurationAsync(clientToConfigure);
        }

        // Annotate new id and secret
        public override async ValueTask<HttpRequestConfiguration> HttpRequestConfigurationAsync()
        {
            // The base configuration is built first and then extended; each Add below passes true
            // for allowReplace, the same flag as the third query-parameter argument.
            var result = await base.HttpRequestConfigurationAsync();

            // ClientId is converted with ToString, while ClientSecret is passed as the string it
            // already is.
            result.Headers.Add("ClientId", CalraraAppSettings.CurrentValue.CalraraSecuritySettings.ClientId.ToString(), allowReplace: true);
            result.Headers.Add("ClientSecret", CalraraAppSettings.CurrentValue.CalraraSecuritySettings.ClientSecret, allowReplace: true);
            // AzureId is added on every call, whether or not a tenant id is set.
            result.QueryParameters.Add("AzureId", CalraraAppSettings.CurrentValue.CalraraEnvironmentSettings.AzureTenantId.ToString(), true);

            // The tenant id is sent only when present, so a deployment without one sends AzureId
            // alone.
            if (CalraraAppSettings.CurrentValue.CalraraEnvironmentSettings.TenantId.IsNotNull())
            {
                result.QueryParameters.Add("TenantId", CalraraAppSettings.CurrentValue.CalraraEnvironmentSettings.TenantId.ToString(), true);
            }
            
            return result;
        }
    }
}
