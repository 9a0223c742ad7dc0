using Calrara.Fx.Http.Common.RequestConfiguration;

namespace Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;

/// <summary>
/// Implementors of this interface may have their <see cref="GetRequestConfig">request configuration created</see> 
/// when configurating client implemtations.
/// </summary>
public interface IHttpRequestConfiguration
{
    /// <summary>
    /// Gets the request configuration for the configurable request.
    /// </summary>
    HttpRequestConfiguration GetRequestConfig();
}
