using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Calrara.Fx.Caching
{
    /// <summary>
    /// The entry a set factory fills in: expiration, dependencies, state and whether to store.
    /// </summary>
    internal sealed class CalraraCacheEntry : ICalraraDependencyCacheEntry
    {
        public CalraraCacheEntry(string key)
        {
            Key = key;
        }

        public string Key { get; }
        public TimeSpan? AbsoluteExpirationRelativeToNow { get; set; }
        public TimeSpan? SlidingExpiration { get; set; }
        public bool Ignore { get; set; }
        public List<ICacheDependency> Dependencies { get; set; } = new();
        public object SetState { get; set; }
    }

    /// <summary>
    /// A value stored by the refresh methods, with the time (unix milliseconds) after which the
    /// next read runs the factory again.
    /// </summary>
    internal sealed class RefreshableCacheObject<T> : IRefreshableCacheObject<T>
    {
        public RefreshableCacheObject(T value, long? expires)
        {
            Value = value;
            Expires = expires;
        }

        public T Value { get; }
        public long? Expires { get; }

        [JsonIgnore]
        public object RawValue => Value;

        /// <summary>
        /// A wrapper for a value that is fresh for the given time from now.
        /// </summary>
        public static RefreshableCacheObject<T> FreshFor(T value, TimeSpan refreshTime)
        {
            return new RefreshableCacheObject<T>(value, DateTimeOffset.UtcNow.Add(refreshTime).ToUnixTimeMilliseconds());
        }

        /// <summary>
        /// True while the refresh time of a stored wrapper has not passed.
        /// </summary>
        public static bool IsFresh(object stored)
        {
            return stored is IRefreshableCacheObject<T> refreshable && refreshable.Expires > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
