/*
 * Declares the caching contracts: a base key-value cache with absolute or sliding expiry and
 * factory-based get-or-set, a distributed variant with awaitable calls, and memory variants that
 * add handlers, dependency tracking and synchronized sets. Factories receive an entry whose
 * settable properties let them choose how the returned value is kept, and dependency results and
 * refreshable wrappers carry values back to callers. An internal provider hands out synchronized
 * caches by extension.
 */
using Calrara.Fx.Models.Deployments;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Caching
{
    public interface ICalraraCache
    {
        T Get<T>(string key);
        IRefreshableCacheObject<T> GetAsRefreshableCache<T>(string key);
        void Set<T>(string key, T value, TimeSpan? absoluteExpirationRelativeToNow = null);
        /// <summary>
        /// Sliding expiry takes its TimeSpan first, which keeps this overload apart from the one
        /// above, whose absolute expiry comes last and is optional.
        /// </summary>
        void Set<T>(TimeSpan slidingExpiration, string key, T value);
        /// <summary>
        /// The factory gets an entry whose expiry and Ignore properties it can set for the value it
        /// returns.
        /// </summary>
        T GetOrSet<T>(string key, Func<ICalraraCacheEntry, T> setItemFactory);
        T GetAndRefreshIfNeeded<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraCacheEntry, T> setItemFactory);
        ValueTask<T> GetOrSetAsync<T>(string key, Func<ICalraraCacheEntry, Task<T>> setItemFactory);
        ValueTask<T> GetAndRefreshIfNeededAsync<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraCacheEntry, Task<T>> setItemFactory);
        void Remove(string key);
    }

    /// <summary>
    /// Passed into get-or-set factories; Key is read-only while both expiry settings and Ignore are
    /// settable.
    /// </summary>
    public interface ICalraraCacheEntry
    {
        string Key { get; }
        TimeSpan? AbsoluteExpirationRelativeToNow { get; set; }
        TimeSpan? SlidingExpiration { get; set; }
        bool Ignore { get; set; }
    }

    /// <summary>
    /// Pairs a cache of a given type with a helper that builds one key string from several parts.
    /// </summary>
    public interface ICalraraCacheWithKeyHelper<CacheType> where CacheType : ICalraraCache
    {
        CacheType Instance { get; }
        string CreateKey(params string[] keyParts);
    }

    /// <summary>
    /// Lets a factory also list dependencies and attach state, matching the dependencies and
    /// setState arguments of the SetWithState calls.
    /// </summary>
    public interface ICalraraDependencyCacheEntry : ICalraraCacheEntry
    {
        List<ICacheDependency> Dependencies { get; set; }
        object SetState { get; set; }
    }

    /// <summary>
    /// Adds awaitable get, set and remove with the same two expiry forms as the base cache.
    /// </summary>
    public interface ICalraraDistributedCache : ICalraraCache
    {
        ValueTask<T> GetAsync<T>(string key);
        ValueTask SetAsync<T>(string key, T value, TimeSpan? absoluteExpirationRelativeToNow = null);
        ValueTask SetAsync<T>(TimeSpan slidingExpiration, string key, T value);
        ValueTask RemoveAsync(string key);
    }

    public interface ICalraraMemoryCache : ICalraraCache
    {
        bool ValidateWithSessionCacheState(string cacheKey, ISessionCacheStateManager cacheStateManager);
        /// <summary>
        /// Each registration returns an Action to its caller; the get callback answers with a bool
        /// per key, while the set and remove callbacks only receive the key.
        /// </summary>
        Action RegisterOnGetHandler(Func<string, bool> shouldGetCacheCallback);
        Action RegisterOnSetHandler(Action<string> onCacheSet);
        Action RegisterOnRemovedHandler(Action<string> onCacheRemoved);
    }

    /// <summary>
    /// Every set here returns an ICacheDependencyResult, and GetKeyDependency yields an
    /// ICacheDependency that can be passed into the dependency arguments of another set.
    /// </summary>
    public interface ICalraraMemoryDependencyCache : ICalraraMemoryCache, ICalraraCache
    {
        ICacheDependency GetKeyDependency(string key);
        ICacheDependencyResult<T> GetCacheResult<T>(string key);
        /// <summary>
        /// On a variable of this type, Set(key, value) binds here rather than to the base overload,
        /// because C# prefers the candidate that needs no default argument.
        /// </summary>
        ICacheDependencyResult<T> Set<T>(string key, T value);
        ICacheDependencyResult<T> Set<T>(string key, T value, params ICacheDependency[] dependencies);
        ICacheDependencyResult<T> Set<T>(string key, T value, TimeSpan absoluteExpirationRelativeToNow, params ICacheDependency[] dependencies);
        /// <summary>
        /// The WithState forms take a plain array instead of params because setState follows the
        /// dependencies.
        /// </summary>
        ICacheDependencyResult<T> SetWithState<T>(string key, T value, TimeSpan absoluteExpirationRelativeToNow, ICacheDependency[] dependencies, object setState);
        ICacheDependencyResult<T> Set<T>(TimeSpan slidingExpiration, string key, T value, params ICacheDependency[] dependencies);
        ICacheDependencyResult<T> SetWithState<T>(TimeSpan slidingExpiration, string key, T value, ICacheDependency[] dependencies, object setState);
        ICacheDependencyResult<T> GetOrSetDependencyCache<T>(string key, Func<ICalraraDependencyCacheEntry, T> setItemFactory);
        Task<ICacheDependencyResult<T>> GetOrSetDependencyCacheAsync<T>(string key, Func<ICalraraDependencyCacheEntry, Task<T>> setItemFactory);
        ICacheDependencyResult<IRefreshableCacheObject<T>> GetDependencyCacheAndRefreshIfNeeded<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraDependencyCacheEntry, T> setItemFactory);
        Task<ICacheDependencyResult<IRefreshableCacheObject<T>>> GetDependencyCacheAndRefreshIfNeededAsync<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraDependencyCacheEntry, Task<T>> setItemFactory);
    }

    /// <summary>
    /// Keyed by CalraraExtension: returns a synchronized cache, allows or blocks untyped access,
    /// and gives back a registration stack trace.
    /// </summary>
    internal interface ICalraraSynchronizedCacheProvider
    {
        CalraraSynchronizedMemoryCache GetForExtension(CalraraExtension calraraExtension);
        bool AllowUntypedAccess(CalraraExtension calraraExtension);
        void BlockUntypedAccess(CalraraExtension calraraExtension);
        string GetRegistrationStackTrace(CalraraExtension calraraExtension);
    }

    /// <summary>
    /// Mirrors the dependency cache with Synchronized-named set, get-or-set and refresh methods
    /// returning the same result types.
    /// </summary>
    public interface ICalraraSynchronizedMemoryCache : ICalraraMemoryDependencyCache, ICalraraMemoryCache, ICalraraCache
    {
        ICacheDependencyResult<T> SetAsSynchronized<T>(string key, T value);
        ICacheDependencyResult<T> SetAsSynchronized<T>(string key, T value, params ICacheDependency[] dependencies);
        ICacheDependencyResult<T> SetAsSynchronized<T>(string key, T value, TimeSpan absoluteExpirationRelativeToNow, params ICacheDependency[] dependencies);
        ICacheDependencyResult<T> SetAsSynchronizedWithState<T>(string key, T value, TimeSpan absoluteExpirationRelativeToNow, ICacheDependency[] dependencies, object setState);
        ICacheDependencyResult<T> SetAsSynchronized<T>(TimeSpan slidingExpiration, string key, T value, params ICacheDependency[] dependencies);
        ICacheDependencyResult<T> SetAsSynchronizedWithState<T>(TimeSpan slidingExpiration, string key, T value, ICacheDependency[] dependencies, object setState);
        ICacheDependencyResult<T> GetOrSetAsSynchronized<T>(string key, Func<ICalraraDependencyCacheEntry, T> setItemFactory);
        Task<ICacheDependencyResult<T>> GetOrSetAsSynchronizedAsync<T>(string key, Func<ICalraraDependencyCacheEntry, Task<T>> setItemFactory);
        ICacheDependencyResult<IRefreshableCacheObject<T>> GetSynchronizedCacheAndRefreshIfNeeded<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraDependencyCacheEntry, T> setItemFactory);
        Task<ICacheDependencyResult<IRefreshableCacheObject<T>>> GetSynchronizedCacheAndRefreshIfNeededAsync<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraDependencyCacheEntry, Task<T>> setItemFactory);
    }

    /// <summary>
    /// The non-generic base lets code read the value as object, along with Expires, without knowing
    /// T.
    /// </summary>
    public interface IRefreshableCacheObject
    {
        object RawValue { get; }
        long? Expires { get; }
    }

    public interface IRefreshableCacheObject<T> : IRefreshableCacheObject
    {
        T Value { get; }
    }

    internal interface IRegisterSynchorizedCacheInstance
    {
        ICalraraSynchronizedMemoryCache RegisteredInstance { get; }
    }

    /// <summary>
    /// Passed to ValidateWithSessionCacheState; keys can be checked with ContainsKey or added with
    /// EnsureKey.
    /// </summary>
    public interface ISessionCacheStateManager
    {
        bool ContainsKey(string cacheKey);
        void EnsureKey(string cacheKey);
    }
}
