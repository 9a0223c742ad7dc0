using System;
using System.Collections.Generic;

namespace Calrara.Fx.Caching
{
    /// <summary>
    /// Gives the stored entry behind a dependency, so an entry can follow it with a registration it
    /// drops again once it has changed itself.
    /// </summary>
    internal interface IStoredEntrySource
    {
        StoredEntry Entry { get; }
    }

    /// <summary>
    /// One value as a <see cref="CalraraMemoryCache"/> stores it. It is also the dependency on that
    /// value: it changes once, when the value leaves the cache, and then runs its callbacks.
    /// </summary>
    internal sealed class StoredEntry : ICacheDependency, IStoredEntrySource
    {
        private readonly object _gate = new();
        private List<Registration> _callbacks = new();
        private List<IDisposable> _following = new();
        private CalraraCacheChangeInformation[] _changeChain;

        public StoredEntry(string key, object value, object setState)
        {
            Key = key;
            Value = value;
            SetState = setState;
            CacheTime = DateTimeOffset.UtcNow;
        }

        public string Key { get; }
        public object Value { get; }
        public object SetState { get; }
        public DateTimeOffset CacheTime { get; }
        StoredEntry IStoredEntrySource.Entry => this;

        /// <summary>
        /// The dependency on a key that holds nothing: it counts as removed already, so whatever
        /// depends on it is dropped at once.
        /// </summary>
        public static StoredEntry NotCached(string key)
        {
            var entry = new StoredEntry(key, null, null);
            entry.Change([], CalraraCacheChangeReason.Removed);
            return entry;
        }

        public IDisposable RegisterChangeCallback(Action<object> callback, object registrationState)
        {
            return Register((state, _, _) => callback(state), registrationState);
        }

        public void RegisterCalraraCacheChangeCallback(CalraraCacheCallBack callback, object registrationState)
        {
            Register(callback, registrationState);
        }

        /// <summary>
        /// Runs the callback when this entry changes, or at once when it has changed already.
        /// </summary>
        public IDisposable Register(CalraraCacheCallBack callback, object registrationState)
        {
            var registration = new Registration(this, callback, registrationState);
            lock (_gate)
            {
                if (_changeChain == null)
                {
                    _callbacks.Add(registration);
                    return registration;
                }
            }
            callback(registrationState, SetState, _changeChain);
            return registration;
        }

        /// <summary>
        /// Runs the callback when the dependency changes. The registration on an entry of this
        /// cache is dropped once this entry has changed, so replaced entries are not kept alive.
        /// </summary>
        public void Follow(ICacheDependency dependency, CalraraCacheCallBack callback)
        {
            if (dependency is not IStoredEntrySource source)
            {
                dependency.RegisterCalraraCacheChangeCallback(callback, null);
                return;
            }
            var registration = source.Entry.Register(callback, null);
            lock (_gate)
            {
                if (_changeChain == null)
                {
                    _following.Add(registration);
                    return;
                }
            }
            registration.Dispose();
        }

        /// <summary>
        /// Marks the entry changed, once, and hands its callbacks the chain from the entry that
        /// changed first down to this one.
        /// </summary>
        public void Change(IEnumerable<CalraraCacheChangeInformation> chainAbove, CalraraCacheChangeReason reason)
        {
            List<Registration> callbacks;
            List<IDisposable> following;
            lock (_gate)
            {
                if (_changeChain != null)
                {
                    return;
                }
                _changeChain = [.. chainAbove, new CalraraCacheChangeInformation { Key = Key, Reason = reason }];
                (callbacks, following, _callbacks, _following) = (_callbacks, _following, null, null);
            }
            following.ForEach(registration => registration.Dispose());
            callbacks.ForEach(registration => registration.Callback(registration.State, SetState, _changeChain));
        }

        private sealed class Registration(StoredEntry owner, CalraraCacheCallBack callback, object state) : IDisposable
        {
            public CalraraCacheCallBack Callback => callback;
            public object State => state;

            public void Dispose()
            {
                lock (owner._gate)
                {
                    owner._callbacks?.Remove(this);
                }
            }
        }
    }

    /// <summary>
    /// A value read from or written to a <see cref="CalraraMemoryCache"/>, with the dependency on
    /// the entry it came from.
    /// </summary>
    internal sealed class CacheResult<T> : ICacheDependencyResult<T>, IStoredEntrySource
    {
        private CacheResult(StoredEntry entry, T value, bool isCached)
        {
            Entry = entry;
            Value = value;
            IsCached = isCached;
        }

        public StoredEntry Entry { get; }
        public T Value { get; }
        public bool IsCached { get; }
        public DateTimeOffset CacheTime => Entry.CacheTime;

        /// <summary>
        /// The value of a stored entry; default when the entry holds something that is not a T.
        /// IsCached is false for an entry that was dropped as it was stored.
        /// </summary>
        public static CacheResult<T> Cached(StoredEntry entry, bool isCached = true)
        {
            return new CacheResult<T>(entry, entry.Value is T value ? value : default, isCached);
        }

        /// <summary>
        /// A value the cache does not hold (missing or ignored); its dependency counts as removed.
        /// </summary>
        public static CacheResult<T> NotCached(string key, T value = default)
        {
            return new CacheResult<T>(StoredEntry.NotCached(key), value, false);
        }

        public IDisposable RegisterChangeCallback(Action<object> callback, object registrationState)
        {
            return Entry.RegisterChangeCallback(callback, registrationState);
        }

        public void RegisterCalraraCacheChangeCallback(CalraraCacheCallBack callback, object registrationState)
        {
            Entry.RegisterCalraraCacheChangeCallback(callback, registrationState);
        }
    }
}
