using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;

namespace Calrara.Fx.Caching
{
    /// <summary>
    /// Local cache over an <see cref="IMemoryCache"/> whose entries can depend on each other: when an
    /// entry is removed, replaced or expires, the entries that depend on it are removed with reason
    /// <see cref="CalraraCacheChangeReason.DependencyChanged"/>.
    /// The keys belong to this instance; another instance over the same memory cache does not see them.
    /// A result's IsCached is true when the cache holds its value; the dependency of a value the
    /// cache does not hold (missing or ignored) counts as removed already.
    /// </summary>
    public class CalraraMemoryCache : ICalraraMemoryDependencyCache
    {
        private readonly IMemoryCache _memoryCache;
        private readonly HandlerList<Func<string, bool>> _onGet = new();
        private readonly HandlerList<Action<string>> _onSet = new();
        private readonly HandlerList<Action<string>> _onRemoved = new();

        /// <summary>
        /// Creates the cache over the given memory cache.
        /// </summary>
        public CalraraMemoryCache(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

        /// <inheritdoc />
        public T Get<T>(string key)
        {
            return TryGetEntry(key) is { Value: T value } ? value : default;
        }

        /// <summary>
        /// The wrapper stored by a refresh method, or a stored T wrapped without expiry; null
        /// otherwise.
        /// </summary>
        public IRefreshableCacheObject<T> GetAsRefreshableCache<T>(string key)
        {
            return TryGetEntry(key)?.Value switch
            {
                IRefreshableCacheObject<T> refreshable => refreshable,
                T value => new RefreshableCacheObject<T>(value, null),
                _ => null,
            };
        }

        /// <inheritdoc />
        public void Set<T>(string key, T value, TimeSpan? absoluteExpirationRelativeToNow = null)
        {
            Store(key, value, absoluteExpirationRelativeToNow, null, null, null, false);
        }

        /// <inheritdoc />
        public void Set<T>(TimeSpan slidingExpiration, string key, T value)
        {
            Store(key, value, null, slidingExpiration, null, null, false);
        }

        /// <inheritdoc />
        public T GetOrSet<T>(string key, Func<ICalraraCacheEntry, T> setItemFactory)
        {
            return GetOrSetDependencyCache<T>(key, setItemFactory).Value;
        }

        /// <inheritdoc />
        public T GetAndRefreshIfNeeded<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraCacheEntry, T> setItemFactory)
        {
            return GetDependencyCacheAndRefreshIfNeeded<T>(key, absoluteRefreshTimeRelativeToNow, setItemFactory).Value.Value;
        }

        /// <inheritdoc />
        public async ValueTask<T> GetOrSetAsync<T>(string key, Func<ICalraraCacheEntry, Task<T>> setItemFactory)
        {
            return (await GetOrSetDependencyCacheAsync<T>(key, setItemFactory)).Value;
        }

        /// <inheritdoc />
        public async ValueTask<T> GetAndRefreshIfNeededAsync<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraCacheEntry, Task<T>> setItemFactory)
        {
            return (await GetDependencyCacheAndRefreshIfNeededAsync<T>(key, absoluteRefreshTimeRelativeToNow, setItemFactory)).Value.Value;
        }

        /// <inheritdoc />
        public virtual void Remove(string key)
        {
            RemoveEntry(key, null, CalraraCacheChangeReason.Removed, []);
        }

        /// <summary>
        /// True when there is no manager or it has the key already; otherwise the manager gets the
        /// key and the answer is false, so the caller refreshes the value once per session.
        /// </summary>
        public bool ValidateWithSessionCacheState(string cacheKey, ISessionCacheStateManager cacheStateManager)
        {
            if (cacheStateManager == null || cacheStateManager.ContainsKey(cacheKey))
            {
                return true;
            }
            cacheStateManager.EnsureKey(cacheKey);
            return false;
        }

        /// <summary>
        /// Each read asks every handler; when one answers false the read finds nothing.
        /// </summary>
        public Action RegisterOnGetHandler(Func<string, bool> shouldGetCacheCallback)
        {
            return _onGet.Add(shouldGetCacheCallback);
        }

        /// <summary>
        /// The handler gets the key of every value stored.
        /// </summary>
        public Action RegisterOnSetHandler(Action<string> onCacheSet)
        {
            return _onSet.Add(onCacheSet);
        }

        /// <summary>
        /// The handler gets the key of every entry that leaves the cache other than by being replaced.
        /// </summary>
        public Action RegisterOnRemovedHandler(Action<string> onCacheRemoved)
        {
            return _onRemoved.Add(onCacheRemoved);
        }

        /// <inheritdoc />
        public ICacheDependency GetKeyDependency(string key)
        {
            return (ICacheDependency)TryGetEntry(key) ?? StoredEntry.NotCached(key);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> GetCacheResult<T>(string key)
        {
            return TryGetEntry(key) is { } entry ? CacheResult<T>.Cached(entry) : CacheResult<T>.NotCached(key);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> Set<T>(string key, T value)
        {
            return Store(key, value, null, null, null, null, false);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> Set<T>(string key, T value, params ICacheDependency[] dependencies)
        {
            return Store(key, value, null, null, dependencies, null, false);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> Set<T>(string key, T value, TimeSpan absoluteExpirationRelativeToNow, params ICacheDependency[] dependencies)
        {
            return Store(key, value, absoluteExpirationRelativeToNow, null, dependencies, null, false);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> SetWithState<T>(string key, T value, TimeSpan absoluteExpirationRelativeToNow, ICacheDependency[] dependencies, object setState)
        {
            return Store(key, value, absoluteExpirationRelativeToNow, null, dependencies, setState, false);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> Set<T>(TimeSpan slidingExpiration, string key, T value, params ICacheDependency[] dependencies)
        {
            return Store(key, value, null, slidingExpiration, dependencies, null, false);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> SetWithState<T>(TimeSpan slidingExpiration, string key, T value, ICacheDependency[] dependencies, object setState)
        {
            return Store(key, value, null, slidingExpiration, dependencies, setState, false);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> GetOrSetDependencyCache<T>(string key, Func<ICalraraDependencyCacheEntry, T> setItemFactory)
        {
            // A synchronous factory leaves nothing to wait for, so the call has completed here.
            return GetOrSetCoreAsync(key, entry => new ValueTask<T>(setItemFactory(entry)), false).GetAwaiter().GetResult();
        }

        /// <inheritdoc />
        public Task<ICacheDependencyResult<T>> GetOrSetDependencyCacheAsync<T>(string key, Func<ICalraraDependencyCacheEntry, Task<T>> setItemFactory)
        {
            return GetOrSetCoreAsync(key, entry => new ValueTask<T>(setItemFactory(entry)), false).AsTask();
        }

        /// <inheritdoc />
        public ICacheDependencyResult<IRefreshableCacheObject<T>> GetDependencyCacheAndRefreshIfNeeded<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraDependencyCacheEntry, T> setItemFactory)
        {
            return RefreshCoreAsync(key, absoluteRefreshTimeRelativeToNow, entry => new ValueTask<T>(setItemFactory(entry)), false).GetAwaiter().GetResult();
        }

        /// <inheritdoc />
        public Task<ICacheDependencyResult<IRefreshableCacheObject<T>>> GetDependencyCacheAndRefreshIfNeededAsync<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraDependencyCacheEntry, Task<T>> setItemFactory)
        {
            return RefreshCoreAsync(key, absoluteRefreshTimeRelativeToNow, entry => new ValueTask<T>(setItemFactory(entry)), false).AsTask();
        }

        /// <summary>
        /// Tells the other nodes that a key was set or removed on purpose; a local cache has none.
        /// </summary>
        private protected virtual void PublishChange(string key)
        {
        }

        /// <summary>
        /// Returns the stored value unless it is missing or not fresh; otherwise runs the factory and
        /// stores its value, unless the factory set Ignore.
        /// </summary>
        private protected async ValueTask<ICacheDependencyResult<T>> GetOrSetCoreAsync<T>(string key, Func<ICalraraDependencyCacheEntry, ValueTask<T>> setItemFactory, bool synchronized, Func<object, bool> isFresh = null)
        {
            if (TryGetEntry(key) is { } current && (isFresh == null || isFresh(current.Value)))
            {
                return CacheResult<T>.Cached(current);
            }
            var entry = new CalraraCacheEntry(key);
            var value = await setItemFactory(entry);
            return entry.Ignore
                ? CacheResult<T>.NotCached(key, value)
                : Store(key, value, entry.AbsoluteExpirationRelativeToNow, entry.SlidingExpiration, entry.Dependencies, entry.SetState, synchronized);
        }

        /// <summary>
        /// GetOrSet over a wrapper that is stale once the refresh time has passed.
        /// </summary>
        private protected ValueTask<ICacheDependencyResult<IRefreshableCacheObject<T>>> RefreshCoreAsync<T>(string key, TimeSpan refreshTime, Func<ICalraraDependencyCacheEntry, ValueTask<T>> setItemFactory, bool synchronized)
        {
            return GetOrSetCoreAsync<IRefreshableCacheObject<T>>(key, async entry => RefreshableCacheObject<T>.FreshFor(await setItemFactory(entry), refreshTime), synchronized, RefreshableCacheObject<T>.IsFresh);
        }

        /// <summary>
        /// Stores the value, replaces (and so invalidates) the entry it takes the place of, and lets
        /// it follow its dependencies.
        /// </summary>
        private protected ICacheDependencyResult<T> Store<T>(string key, T value, TimeSpan? absoluteExpiration, TimeSpan? slidingExpiration, IEnumerable<ICacheDependency> dependencies, object setState, bool synchronized)
        {
            var entry = new StoredEntry(key, value, setState);
            var options = new MemoryCacheEntryOptions { AbsoluteExpirationRelativeToNow = absoluteExpiration, SlidingExpiration = slidingExpiration };
            // EvictionReason has the values of the first CalraraCacheChangeReason members. The memory
            // cache reports evictions on another thread, after the call that caused them; a removal
            // or replacement is reported by this class itself before that call returns.
            options.RegisterPostEvictionCallback((_, stored, reason, _) =>
            {
                if (reason is not (EvictionReason.Removed or EvictionReason.Replaced))
                {
                    ((StoredEntry)stored).Change([], (CalraraCacheChangeReason)reason);
                }
            });
            entry.Register((_, _, chain) =>
            {
                if (chain[^1].Reason != CalraraCacheChangeReason.Replaced)
                {
                    _onRemoved.Invoke(handler => handler(key));
                }
            }, null);

            var previous = StoredEntryOf(key);
            _memoryCache.Set(CacheKey(key), entry, options);
            previous?.Change([], CalraraCacheChangeReason.Replaced);
            _onSet.Invoke(handler => handler(key));
            foreach (var dependency in dependencies ?? [])
            {
                entry.Follow(dependency, (_, _, chain) => RemoveEntry(key, entry, CalraraCacheChangeReason.DependencyChanged, chain));
            }
            if (synchronized)
            {
                PublishChange(key);
            }
            // A dependency that had changed already has dropped the value again.
            return CacheResult<T>.Cached(entry, StoredEntryOf(key) == entry);
        }

        /// <summary>
        /// Removes the entry under the key (only when it is still the expected one, if given) and
        /// invalidates it with the reason, after the chain that led here.
        /// </summary>
        private protected void RemoveEntry(string key, StoredEntry expected, CalraraCacheChangeReason reason, IEnumerable<CalraraCacheChangeInformation> chainAbove)
        {
            var current = StoredEntryOf(key);
            var entry = expected ?? current;
            if (entry != null && entry == current)
            {
                _memoryCache.Remove(CacheKey(key));
            }
            entry?.Change(chainAbove, reason);
        }

        private StoredEntry TryGetEntry(string key)
        {
            return _onGet.Items.All(handler => handler(key)) ? StoredEntryOf(key) : null;
        }

        private StoredEntry StoredEntryOf(string key)
        {
            return _memoryCache.TryGetValue(CacheKey(key), out StoredEntry entry) ? entry : null;
        }

        private object CacheKey(string key)
        {
            return (this, key);
        }

        private sealed class HandlerList<THandler>
        {
            private ImmutableList<THandler> _items = ImmutableList<THandler>.Empty;

            public IEnumerable<THandler> Items => _items;

            public Action Add(THandler handler)
            {
                ImmutableInterlocked.Update(ref _items, items => items.Add(handler));
                return () => ImmutableInterlocked.Update(ref _items, items => items.Remove(handler));
            }

            public void Invoke(Action<THandler> call)
            {
                _items.ForEach(call);
            }
        }
    }
}
