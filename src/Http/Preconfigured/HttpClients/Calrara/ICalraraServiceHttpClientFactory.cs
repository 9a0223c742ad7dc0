using System;

namespace Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;

/// <summary>
/// Factory that hands out a configured client for one Calrara service, picked by its Guid id.
/// </summary>
public interface ICalraraServiceHttpClientFactory
{
    /// <summary>
    /// Creates a new <see cref="IConfiguredHttpClient">http client</see> for an Calrara service.
    /// </summary>
    IConfiguredCalraraHttpClient GetCalraraServiceById(Guid calraraServiceId);

}
