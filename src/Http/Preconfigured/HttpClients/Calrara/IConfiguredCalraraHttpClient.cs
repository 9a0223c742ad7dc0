namespace Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;

/// <summary>
/// A configured client of one Calrara service.
/// </summary>
public interface IConfiguredCalraraHttpClient : IConfiguredHttpClient
{
}
