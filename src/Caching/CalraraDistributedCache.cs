/*
 * Stores values as JSON strings in the host's IDistributedCache and builds get-or-set and
 * refresh-when-stale reads on one core method. GetOrSet and GetOrSetAsync wrap the factory as a
 * ValueTask and pass it to GetOrSetCoreAsync. The refresh methods go through RefreshCoreAsync,
 * which wraps the factory's value in a RefreshableCacheObject with an expiry time and passes
 * IsFresh as the freshness test. Synchronous entry points pass true so the core calls only
 * GetString and SetString. Read maps a missing key to default(T), and Options turns the two
 * expirations into DistributedCacheEntryOptions.
 */
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Caching
{
    /// <summary>
    /// Cache shared by every node through the host's <see cref="IDistributedCache"/>; values are
    /// stored as JSON. Synchronous methods use the backend's synchronous calls.
    /// </summary>
    public class CalraraDistributedCache : ICalraraDistributedCache
    {
        private readonly IDistributedCache _distributedCache;

        /// <summary>
        /// Creates the cache over the host's distributed cache.
        /// </summary>
        public CalraraDistributedCache(IDistributedCache distributedCache)
        {
            _distributedCache = distributedCache;
        }

        /// <inheritdoc />
        public T Get<T>(string key)
        {
            return Read<T>(_distributedCache.GetString(key));
        }

        /// <inheritdoc />
        public async ValueTask<T> GetAsync<T>(string key)
        {
            return Read<T>(await _distributedCache.GetStringAsync(key));
        }

        /// <summary>
        /// The wrapper stored by a refresh method, or a stored T wrapped without expiry; null when
        /// the key holds nothing.
        /// </summary>
        public IRefreshableCacheObject<T> GetAsRefreshableCache<T>(string key)
        {
            var json = _distributedCache.GetString(key);
            if (json == null)
            {
                return null;
            }
            // A stored JSON object with exactly two properties, named Value and Expires, is read
            // as a wrapper. Any other JSON, such as a value written by Set, is read as T and
            // wrapped with Expires null, which IsFresh never counts as fresh.
            return JToken.Parse(json) is JObject { Count: 2 } stored && stored.ContainsKey(nameof(RefreshableCacheObject<T>.Value)) && stored.ContainsKey(nameof(RefreshableCacheObject<T>.Expires))
                ? stored.ToObject<RefreshableCacheObject<T>>()
                : new RefreshableCacheObject<T>(Read<T>(json), null);
        }

        /// <inheritdoc />
        public void Set<T>(string key, T value, TimeSpan? absoluteExpirationRelativeToNow = null)
        {
            _distributedCache.SetString(key, JsonConvert.SerializeObject(value), Options(absoluteExpirationRelativeToNow, null));
        }

        /// <inheritdoc />
        public void Set<T>(TimeSpan slidingExpiration, string key, T value)
        {
            _distributedCache.SetString(key, JsonConvert.SerializeObject(value), Options(null, slidingExpiration));
        }

        /// <inheritdoc />
        public ValueTask SetAsync<T>(string key, T value, TimeSpan? absoluteExpirationRelativeToNow = null)
        {
            return new ValueTask(_distributedCache.SetStringAsync(key, JsonConvert.SerializeObject(value), Options(absoluteExpirationRelativeToNow, null)));
        }

        /// <inheritdoc />
        public ValueTask SetAsync<T>(TimeSpan slidingExpiration, string key, T value)
        {
            return new ValueTask(_distributedCache.SetStringAsync(key, JsonConvert.SerializeObject(value), Options(null, slidingExpiration)));
        }

        /// <inheritdoc />
        public T GetOrSet<T>(string key, Func<ICalraraCacheEntry, T> setItemFactory)
        {
            // Passing true keeps the core on GetString and SetString, so blocking on the result
            // here waits on no asynchronous backend call.
            return GetOrSetCoreAsync(key, entry => new ValueTask<T>(setItemFactory(entry)), true).GetAwaiter().GetResult();
        }

        /// <inheritdoc />
        public ValueTask<T> GetOrSetAsync<T>(string key, Func<ICalraraCacheEntry, Task<T>> setItemFactory)
        {
            // Passing false lets the core await GetStringAsync and SetStringAsync.
            return GetOrSetCoreAsync(key, entry => new ValueTask<T>(setItemFactory(entry)), false);
        }

        /// <inheritdoc />
        public T GetAndRefreshIfNeeded<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraCacheEntry, T> setItemFactory)
        {
            return RefreshCoreAsync(key, absoluteRefreshTimeRelativeToNow, entry => new ValueTask<T>(setItemFactory(entry)), true).GetAwaiter().GetResult();
        }

        /// <inheritdoc />
        public ValueTask<T> GetAndRefreshIfNeededAsync<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraCacheEntry, Task<T>> setItemFactory)
        {
            return RefreshCoreAsync(key, absoluteRefreshTimeRelativeToNow, entry => new ValueTask<T>(setItemFactory(entry)), false);
        }

        /// <inheritdoc />
        public void Remove(string key)
        {
            _distributedCache.Remove(key);
        }

        /// <inheritdoc />
        public ValueTask RemoveAsync(string key)
        {
            return new ValueTask(_distributedCache.RemoveAsync(key));
        }

        private async ValueTask<T> RefreshCoreAsync<T>(string key, TimeSpan refreshTime, Func<ICalraraCacheEntry, ValueTask<T>> setItemFactory, bool synchronous)
        {
            // Here the cached type is the wrapper. A stored wrapper whose Expires is still ahead
            // of now is returned; a stale one makes the factory run, and a new wrapper is stored.
            // Example: a refreshTime of five minutes gives Expires = now in unix milliseconds +
            // 300000. The backend's own expiry still comes only from what the factory sets on the
            // entry.
            var result = await GetOrSetCoreAsync(key, async entry => RefreshableCacheObject<T>.FreshFor(await setItemFactory(entry), refreshTime), synchronous, RefreshableCacheObject<T>.IsFresh);
            return result.Value;
        }

        /// <summary>
        /// With synchronous set, only the backend's synchronous calls are made, so a synchronous
        /// factory leaves the call completed when it returns.
        /// </summary>
        private async ValueTask<T> GetOrSetCoreAsync<T>(string key, Func<ICalraraCacheEntry, ValueTask<T>> setItemFactory, bool synchronous, Func<object, bool> isFresh = null)
        {
            var json = synchronous ? _distributedCache.GetString(key) : await _distributedCache.GetStringAsync(key);
            var stored = Read<T>(json);
            // Only a null string means a missing key. A value stored as JSON null reads back as
            // default and counts as a hit, so the factory is not run again.
            if (json != null && (isFresh == null || isFresh(stored)))
            {
                return stored;
            }
            var entry = new CalraraCacheEntry(key);
            var value = await setItemFactory(entry);
            // With Ignore set, the value is still returned but nothing is written, so the next
            // call runs the factory again.
            if (!entry.Ignore)
            {
                var text = JsonConvert.SerializeObject(value);
                // Expirations come from the entry as the factory left it; when neither is set, the
                // options carry no expiration.
                var options = Options(entry.AbsoluteExpirationRelativeToNow, entry.SlidingExpiration);
                if (synchronous)
                {
                    _distributedCache.SetString(key, text, options);
                }
                else
                {
                    await _distributedCache.SetStringAsync(key, text, options);
                }
            }
            return value;
        }

        private static T Read<T>(string json)
        {
            // A missing key gives default(T), such as null or 0, so Get cannot tell a missing key
            // from a stored default.
            return json == null ? default : JsonConvert.DeserializeObject<T>(json);
        }

        private static DistributedCacheEntryOptions Options(TimeSpan? absoluteExpirationRelativeToNow, TimeSpan? slidingExpiration)
        {
            return new DistributedCacheEntryOptions { AbsoluteExpirationRelativeToNow = absoluteExpirationRelativeToNow, SlidingExpiration = slidingExpiration };
        }
    }
}
