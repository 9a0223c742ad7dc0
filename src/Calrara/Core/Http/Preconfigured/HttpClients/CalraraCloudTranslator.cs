/*
 * An HTTP client for the translator service that adds the same application credentials and tenant
 * query parameters as the cloud API client to each request. The base receives empty context
 * configuration lists plus the service and user credential configurations.
 * HttpRequestConfigurationAsync extends the base configuration with a ClientId and ClientSecret
 * header, an AzureId query parameter and, when one is set, a TenantId query parameter, all read
 * from the current app settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.Http;
using Calrara.Fx.Http.Common;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Http.Internal;
using Calrara.Fx.Http.CalraraServiceHttpClient;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;
using Calrara.Fx.Models.AppSettings;
using Calrara.Fx.Models.Deployments;

namespace Calrara.Core.Http.Preconfigured.HttpClients
{
    public class CalraraCloudTranslator : CalraraServiceHttpClientBase
    {
        public CalraraCloudTranslator(HttpClientFactoryForCalraraServiceFunc calraraServiceHttpClientFactoryFunc,
            IHttpRequestConfiguration<CalraraCurrentServiceCredentials> serviceCredentials,
            IHttpRequestConfiguration<IncludeUserCredentials> currentUserCredentials,
            ICalraraScopedContext calraraScopedContext,
            IOptionsMonitor<CalraraAppSettings> calraraAppSettings) : base(
            calraraServiceHttpClientFactoryFunc,
            new List<IAsyncHttpCalraraContextRequestConfiguration>(),
            new List<IHttpCalraraContextRequestConfiguration>(),
            serviceCredentials,
            currentUserCredentials,
            calraraScopedContext)
        {
            // Kept as a monitor so every request configuration reads the current settings values.
            CalraraAppSettings = calraraAppSettings;
        }

        private IOptionsMonitor<CalraraAppSettings> CalraraAppSettings { get; }
        /// <summary>
        /// Binds this client to the translator entry of the shared service constants.
        /// </summary>
        protected override Guid CalraraServiceId => Calrara.Fx.Models.SharedConstants.CalraraServices.Translator.Id;

        //Annotate new id and secret
        public override async ValueTask<HttpRequestConfiguration> HttpRequestConfigurationAsync()
        {
            // Base configuration comes first; the entries added below pass true for allowReplace
            // or its positional equivalent.
            var result = await base.HttpRequestConfigurationAsync();

            result.Headers.Add("ClientId", CalraraAppSettings.CurrentValue.CalraraSecuritySettings.ClientId.ToString(), allowReplace: true);
            result.Headers.Add("ClientSecret", CalraraAppSettings.CurrentValue.CalraraSecuritySettings.ClientSecret, allowReplace: true);
            result.QueryParameters.Add("AzureId", CalraraAppSettings.CurrentValue.CalraraEnvironmentSettings.AzureTenantId.ToString(), true);

            // TenantId is optional; when it is null only ClientId, ClientSecret and AzureId are
            // added.
            if (CalraraAppSettings.CurrentValue.CalraraEnvironmentSettings.TenantId.IsNotNull())
            {
                result.QueryParameters.Add("TenantId", CalraraAppSettings.CurrentValue.CalraraEnvironmentSettings.TenantId.ToString(), true);
            }
            
            return result;
        }
    }
}
