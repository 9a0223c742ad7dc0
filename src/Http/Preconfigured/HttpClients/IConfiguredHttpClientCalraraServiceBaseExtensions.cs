/*
 * Extension methods that reconfigure an IConfiguredHttpClient for a Calrara service. One adds
 * current-user credentials taken from the service's configuration options and can strip its
 * service credentials. The other adds a system-update header. Each returns the client produced by
 * its add or remove call, so calls can be chained.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Calrara.Fx.Contexts;
using Calrara.Fx.Http.Common;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Http.CalraraServiceHttpClient;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;

namespace Calrara.Fx.Http.Preconfigured.HttpClients
{
    public static class IConfiguredHttpClientCalraraServiceBaseExtensions
    {
        /// <summary>
        /// The default fallBackToAppOnly of true leaves any existing ServiceCredentials
        /// configuration in place alongside the added current-user one.
        /// </summary>
        public static IConfiguredHttpClient<GenericCalraraServiceImp> RunAsCurrentUser<GenericCalraraServiceImp>(this IConfiguredHttpClient<GenericCalraraServiceImp> configuredHttpClient, bool fallBackToAppOnly = true) where GenericCalraraServiceImp : CalraraServiceHttpClientBase
        {
            // Credentials come from the service's ICalraraServiceConfigurationOptions; a service
            // without it throws rather than continuing without credentials.
            var serviceImplementation = configuredHttpClient.GetServiceImplemenationInterface<ICalraraServiceConfigurationOptions>();
            if (serviceImplementation.IsNull()) throw new NotImplementedException("CalraraServiceApi does not implement the expected interface ICalraraServiceConfigurationOptions");
            var currentUserClient = configuredHttpClient.AddHttpRequestConfiguration(serviceImplementation.CurrentUserCredentials) as IConfiguredHttpClient<GenericCalraraServiceImp>;
            if (!fallBackToAppOnly)
            {
                // With fallBackToAppOnly false, the ServiceCredentials configuration is removed
                // from the client just returned by the add step, not from the original one.
                currentUserClient = currentUserClient.RemoveHttpRequestConfiguration(serviceImplementation.ServiceCredentials) as IConfiguredHttpClient<GenericCalraraServiceImp>;
            }

            return currentUserClient;
        }

        public static IConfiguredHttpClient<GenericCalraraServiceImp> AsSystemUpdate<GenericCalraraServiceImp>(this IConfiguredHttpClient<GenericCalraraServiceImp> configuredHttpClient) where GenericCalraraServiceImp : CalraraServiceHttpClientBase
        {
            // true.ToString() gives the header value "True", so requests from the returned client
            // carry IsSystemUpdate: True.
            var headers = new HttpRequestConfigurationHeaders
            {
                { "IsSystemUpdate", true.ToString() }
            };

            return configuredHttpClient.AddHeaders(headers) as IConfiguredHttpClient<GenericCalraraServiceImp>;
        }
    }
}
