using Calrara.Fx.Caching;
using Calrara.Fx.Models.Identities;
using System;
using System.Collections.Concurrent;

namespace Calrara.Fx.Identities
{
    /// <summary>
    /// Cache for resolved identities, keyed by Identity. GetOrSetIdentityCache calls the factory
    /// only when no entry exists, and the factory receives the dependency cache entry so it can
    /// register dependencies. Call InvalidateIdentityCache after an identity changes, or later
    /// reads keep returning the stale resolved value.
    /// </summary>
    public interface IIdentityCacheHandler
    {
        /// <summary>
        /// Returns a cached resolved Identity, if it exists in the cache.
        /// </summary>
        /// <param name="identity">Identity to retrieve from the cache.</param>
        /// <returns>A devivable class with the cached resolved identity.</returns>
        ICacheDependencyResult<IResolvedIdentity> GetIdentityCache(Identity identity);

        /// <summary>
        /// Returns a specific cached resolved Identity or create it from the SetCache callback.
        /// </summary>
        /// <param name="identity">Identity to retrieve from the cache.</param>
        /// <param name="setItemFactory">Callback method that would be called if the resolved identity does not exist in the cache.</param>
        /// <returns>A devivable class with the cached resolved identity.</returns>
        ICacheDependencyResult<IResolvedIdentity> GetOrSetIdentityCache(Identity identity, Func<ICalraraDependencyCacheEntry, IResolvedIdentity> setItemFactory);

        /// <summary>
        /// Method handling invalidation of a resolved identity in the cache.
        /// </summary>
        /// <param name="identity">Identity to be invalidate.</param>
        void InvalidateIdentityCache(Identity identity);
    }
}
