/*
 * Gives the core platform service its own client type. The constructor passes the client factory,
 * both lists of context configurations, the service and user credential configurations and the
 * scoped context to CalraraServiceHttpClientBase unchanged. The only override supplies the core
 * service's id from the shared constants.
 */
using System;
using System.Collections.Generic;
using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.Http.CalraraServiceHttpClient;
using Calrara.Fx.Http.Internal;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;

namespace Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;

/// <summary>
/// The client of the core platform service, sending the context request configurations of the
/// scope with every request.
/// </summary>
public class CalraraServiceApi : CalraraServiceHttpClientBase
{
    /// <summary>
    /// Each dependency is resolved from DI; either context list is empty when no configuration of
    /// that kind is registered.
    /// </summary>
    public CalraraServiceApi(HttpClientFactoryForCalraraServiceFunc httpClientFunc,
        IEnumerable<IAsyncHttpCalraraContextRequestConfiguration> asyncContextRequestConfigurations,
        IEnumerable<IHttpCalraraContextRequestConfiguration> contextRequestConfigurations,
        IHttpRequestConfiguration<CalraraCurrentServiceCredentials> serviceCredentials,
        IHttpRequestConfiguration<IncludeUserCredentials> currentUserCredentials,
        ICalraraScopedContext calraraScopedContext)
        : base(httpClientFunc, asyncContextRequestConfigurations, contextRequestConfigurations, serviceCredentials, currentUserCredentials, calraraScopedContext)
    {
    }

    /// <inheritdoc/>
    protected override Guid CalraraServiceId => global::Calrara.Fx.Models.SharedConstants.CalraraServices.Core.Id;
}
