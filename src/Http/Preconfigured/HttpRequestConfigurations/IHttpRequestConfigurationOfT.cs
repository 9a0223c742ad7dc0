namespace Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;

/// <summary>
/// A request configuration registered in DI under its own type T.
/// </summary>
public interface IHttpRequestConfiguration<T> : IHttpRequestConfiguration
{
}

/// <summary>
/// An async request configuration registered in DI under its own type T.
/// </summary>
public interface IAsyncHttpRequestConfiguration<T> : IAsyncHttpRequestConfiguration
{
}

/// <summary>
/// A request configuration that carries the current scope's context on every call to a Calrara
/// service.
/// </summary>
public interface IHttpCalraraContextRequestConfiguration : IHttpRequestConfiguration
{
}

/// <summary>
/// An async request configuration that carries the current scope's context on every call to a
/// Calrara service.
/// </summary>
public interface IAsyncHttpCalraraContextRequestConfiguration : IAsyncHttpRequestConfiguration
{
}
