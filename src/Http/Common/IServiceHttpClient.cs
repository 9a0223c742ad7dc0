/*
 * Describes a client for one named service that supplies its HttpClient and request configuration
 * asynchronously, identified by UniqueServiceName.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Calrara.Fx.Http.Common.RequestConfiguration;

namespace Calrara.Fx.Http.Common
{
    public interface IServiceHttpClient
    {
        string UniqueServiceName { get; }
        ValueTask<HttpClient> HttpClientAsync();
        ValueTask<HttpRequestConfiguration> HttpRequestConfigurationAsync();
    }
}
