namespace Calrara.Fx.DependencyInjection
{
    /// <summary>
    /// Held by a singleton to name the scoped service of type T it resolves in a scope.
    /// </summary>
    public interface ISingletonRefToScopedService<T> : ISingletonRefToScopedService
    {
    }
}
