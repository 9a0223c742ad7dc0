using System.Threading.Tasks;
using Calrara.Fx.Http.Common.RequestConfiguration;

namespace Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;

/// <summary>
/// Implementors of this interface may have their <see cref="GetRequestConfigAsync">request configuration created async</see> 
/// when configurating client implemtations.<br/>
/// Enables asynchronous generation of requestconfigurations.
/// </summary>
public interface IAsyncHttpRequestConfiguration
{
    /// <summary>
    /// Gets the request configuration for the configurable request.
    /// </summary>
     ValueTask<HttpRequestConfiguration> GetRequestConfigAsync();
}
