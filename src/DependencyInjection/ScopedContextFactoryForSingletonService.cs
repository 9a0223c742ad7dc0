/*
 * Lets a singleton reach scoped services. A factory creates a disposable scope context, which
 * resolves services through reference objects whose RefTargetType names the target type. Lookups
 * come generic or untyped, optional or required, and single or many.
 */
using System;
using System.Collections.Generic;

namespace Calrara.Fx.DependencyInjection
{
    public interface IScopedContextFactoryForSingletonRef
    {
        /// <summary>
        /// The returned context is IDisposable, so the caller owns it and must dispose it to end
        /// the scope.
        /// </summary>
        IScopedServiceContext CreateScopedContext();
    }


    public interface IScopedServiceContext : IDisposable
    {
        T GetService<T>(ISingletonRefToScopedService<T> singletonInstance);
        T GetRequiredService<T>(ISingletonRefToScopedService<T> singletonInstance);

        IEnumerable<T> GetServices<T>(ISingletonRefToScopedService<T> singletonInstance);

        object GetService(ISingletonRefToScopedService singletonInstance);

        object GetRequiredService(ISingletonRefToScopedService singletonInstance);

        IEnumerable<object> GetServices(ISingletonRefToScopedService singletonInstance);

        /// <summary>
        /// The constraint T : Type accepts any Type-derived argument generically, yet the result is
        /// still an untyped object.
        /// </summary>
        object GetService<T>(T type) where T: Type;

    }

    public interface ISingletonRefToScopedService
    {
        Type RefTargetType { get;}
    }
}
