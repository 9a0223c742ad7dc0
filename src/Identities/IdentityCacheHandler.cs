/*
 * Reads, stores and removes resolved identities in the injected memory dependency cache, each
 * under a key made of a fixed prefix and the identity's text form, so that the three operations
 * always address the same entry.
 */
using Calrara.Fx.Caching;
using Calrara.Fx.Models.Identities;
using System;

namespace Calrara.Fx.Identities;

/// <summary>
/// The resolved identities in the local dependency cache, keyed by the identity's uid.
/// </summary>
internal class IdentityCacheHandler : IIdentityCacheHandler
{
    /// <summary>
    /// Every method builds its key from this prefix; if one method used a different key,
    /// invalidation would miss the cached entries.
    /// </summary>
    private const string KeyPrefix = "Calrara.Fx.Identities.ResolvedIdentity:";

    public IdentityCacheHandler(ICalraraMemoryDependencyCache cache)
    {
        this.Cache = cache;
    }

    private ICalraraMemoryDependencyCache Cache { get; }

    public ICacheDependencyResult<IResolvedIdentity> GetIdentityCache(Identity identity) => this.Cache.GetCacheResult<IResolvedIdentity>(KeyPrefix + identity);

    public ICacheDependencyResult<IResolvedIdentity> GetOrSetIdentityCache(Identity identity, Func<ICalraraDependencyCacheEntry, IResolvedIdentity> setItemFactory)
        => this.Cache.GetOrSetDependencyCache(KeyPrefix + identity, setItemFactory);

    public void InvalidateIdentityCache(Identity identity) => this.Cache.Remove(KeyPrefix + identity);
}
