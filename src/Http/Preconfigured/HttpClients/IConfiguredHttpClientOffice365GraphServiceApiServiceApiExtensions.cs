/*
 * Extension methods that choose the authentication for an IConfiguredHttpClient bound to
 * Office365GraphServiceApi. Both read IOfficeGraphServiceApiConfigurationOptions from the service
 * and throw NotImplementedException when it is absent. Each then adds one request configuration:
 * app-only auth or current-user credentials.
 */
using System;
using System.Net.Http;
using System.Text.Json.Serialization;
using Microsoft.Extensions.DependencyInjection;
using Calrara.Fx.Http.Common;
using Calrara.Fx.Http.CalraraServiceHttpClient;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;

namespace Calrara.Fx.Http.Preconfigured.HttpClients
{
    public static class IConfiguredHttpClientOffice365GraphServiceApiServiceApiExtensions
    {
        public static IConfiguredHttpClient<Generic.Office365GraphServiceApi> RunAsAppOnly(this IConfiguredHttpClient<Generic.Office365GraphServiceApi> configuredHttpClient)
        {
            var serviceImplementation = configuredHttpClient.GetServiceImplemenationInterface<IOfficeGraphServiceApiConfigurationOptions>();
            if (serviceImplementation.IsNull()) throw new NotImplementedException("Office365GraphServiceApi does not implement the expected interface IOfficeGraphServiceApiConfigurationOptions");
            // Only the app-only configuration is added; nothing already on the client is removed,
            // so earlier configurations stay attached.
            return configuredHttpClient.AddHttpRequestConfiguration(serviceImplementation.Office365GraphAppOnlyAuth) as IConfiguredHttpClient<Generic.Office365GraphServiceApi>;
        }

        public static IConfiguredHttpClient<Generic.Office365GraphServiceApi> RunAsCurrentUser(this IConfiguredHttpClient<Generic.Office365GraphServiceApi> configuredHttpClient)
        {
            var serviceImplementation = configuredHttpClient.GetServiceImplemenationInterface<IOfficeGraphServiceApiConfigurationOptions>();
            if (serviceImplementation.IsNull()) throw new NotImplementedException("Office365GraphServiceApi does not implement the expected interface IOfficeGraphServiceApiConfigurationOptions");
            // Unlike the Calrara service variant, this one takes no fallback flag and removes no
            // configuration; it only adds CurrentUserCredentials.
            return configuredHttpClient.AddHttpRequestConfiguration(serviceImplementation.CurrentUserCredentials) as IConfiguredHttpClient<Generic.Office365GraphServiceApi>;
        }
    }
}
