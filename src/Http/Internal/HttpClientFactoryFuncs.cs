using System;
using System.Net.Http;

namespace Calrara.Fx.Http.Internal
{
    /// <summary>
    /// Generic services are keyed by name; the logical connection defaults to the
    /// external-resources client.
    /// </summary>
    public delegate HttpClient HttpClientFactoryForGenricServiceFunc(string uniqueName, Action<HttpClient> configureNewClient, string logicalConnectionName = "ExternalResourcesHttpClient");
    /// <summary>
    /// Calrara services are keyed by id; the configure callback is optional and defaults to null.
    /// </summary>
    public delegate HttpClient HttpClientFactoryForCalraraServiceFunc(Guid calraraServiceId, Action<HttpClient> configureNewClient = null, string logicalConnectionName = "DefaultHttpClient");

}
