using Calrara.Fx.Http.Common;

namespace Calrara.Fx.Http.Preconfigured.HttpClients;

/// <summary>
/// A configured client over the service T; every Add*, Remove* and Clear call returns a new
/// client of the same T and leaves this one unchanged.
/// </summary>
public interface IConfiguredHttpClient<T> : IConfiguredHttpClient, IServiceHttpClientConfigurationOptions
{
}
