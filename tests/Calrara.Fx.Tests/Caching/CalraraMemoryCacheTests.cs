/*
 * Checks CalraraMemoryCache over a MemoryCache: reads and expiry, dependency chains that drop
 * dependants and report the chain of keys and reasons, entries that count as not cached, timed
 * refresh, per-session validation and get/set/remove handlers. Most tests use the shared _cache
 * field, which xUnit builds anew for each test because it creates a new class instance per test
 * method.
 */
using Calrara.Fx.Caching;
using Xunit;

namespace Calrara.Fx.Tests.Caching
{
    public class CalraraMemoryCacheTests
    {
        private readonly CalraraMemoryCache _cache = new(Make.MemoryCache());

        /// <summary>
        /// Registers a change callback and returns the list it fills, with each chain flattened to
        /// "key:Reason" pairs from the first changed entry to the watched one, such as "a:Removed
        /// b:DependencyChanged". The lock guards adds that come from the memory cache's eviction
        /// thread.
        /// </summary>
        private static List<(object State, object SetState, string Chain)> Listen(ICacheDependency dependency, object state = null)
        {
            var calls = new List<(object, object, string)>();
            dependency.RegisterCalraraCacheChangeCallback((registrationState, setState, chain) =>
            {
                lock (calls) calls.Add((registrationState, setState, string.Join(" ", chain.Select(x => $"{x.Key}:{x.Reason}"))));
            }, state);
            return calls;
        }

        [Fact]
        public void SetGetAndExpire()
        {
            // This test builds its own memory cache on a TestClock, so moving the clock expires
            // the one-minute entry without waiting.
            var clock = new TestClock();
            var memoryCache = Make.MemoryCache(clock);
            var cache = new CalraraMemoryCache(memoryCache);
            // other wraps the same MemoryCache, yet it is expected to read 0 for "a", so an entry
            // set through one CalraraMemoryCache is not visible through another.
            var other = new CalraraMemoryCache(memoryCache);
            cache.Set("a", 1, TimeSpan.FromMinutes(1));
            var b = cache.Set("b", "x", cache.GetKeyDependency("a"));
            var calls = Listen(b);

            Assert.Equal(1, cache.Get<int>("a"));
            Assert.True(b.IsCached);
            Assert.Equal(0, other.Get<int>("a"));
            Assert.False(cache.GetCacheResult<int>("missing").IsCached);

            clock.UtcNow += TimeSpan.FromMinutes(2);
            Assert.Equal(0, cache.Get<int>("a"));
            // Expiry is reported by the memory cache's eviction callback, on another thread.
            Assert.True(SpinWait.SpinUntil(() => cache.Get<string>("b") == null && calls.Count == 1, 5000));
            // a expired first and b was dropped because it depends on the key "a".
            Assert.Equal("a:Expired b:DependencyChanged", calls[0].Chain);
        }

        [Fact]
        public void RemovingAnEntryRemovesItsDependantsWithChainAndState()
        {
            // Builds a ← b ← c: b depends on the key "a" and c on the dependency object b
            // returned; each carries a SetState.
            _cache.Set("a", 1);
            var b = _cache.SetWithState("b", 2, TimeSpan.FromHours(1), [_cache.GetKeyDependency("a")], "b-state");
            var c = _cache.GetOrSetDependencyCache("c", entry =>
            {
                entry.Dependencies.Add(b);
                entry.SetState = "c-state";
                return 3;
            });
            // c's callback is expected once, with the registration state, c's SetState and the
            // whole chain from a.
            var calls = Listen(c, "registration");

            _cache.Remove("a");

            Assert.False(_cache.GetCacheResult<int>("b").IsCached);
            Assert.False(_cache.GetCacheResult<int>("c").IsCached);
            Assert.Equal([("registration", "c-state", "a:Removed b:DependencyChanged c:DependencyChanged")], calls);
        }

        [Fact]
        public void InvalidationSparesReplacingEntriesAndEndsInCycles()
        {
            // Replacing b with a value that has no dependency fires old b's callback once with
            // Replaced, and the later removal of "a" leaves the new b (2) alone.
            _cache.Set("a", 1);
            var b = _cache.Set("b", 1, _cache.GetKeyDependency("a"));
            var oldB = Listen(b);
            _cache.Set("b", 2);
            _cache.Remove("a");
            Assert.Equal(2, _cache.Get<int>("b"));
            Assert.Equal("b:Replaced", Assert.Single(oldB).Chain);

            // y depends on x, then x is replaced by an entry depending on y; afterwards y reads 0.
            var x = _cache.Set("x", 1);
            var y = _cache.Set("y", 1, x);
            _cache.Set("x", 2, y);
            Assert.Equal(0, _cache.Get<int>("y"));
            // z depends on the key "x" and the new x on z; removing z ends with x gone too, and
            // the calls are expected to return rather than loop round the cycle.
            var z = _cache.Set("z", 1, _cache.GetKeyDependency("x"));
            _cache.Set("x", 3, z);
            _cache.Remove("z");
            Assert.Equal(0, _cache.Get<int>("x"));
        }

        [Fact]
        public void WhatTheCacheDoesNotHoldCountsAsChanged()
        {
            // Ignore returns the value (5) without storing it, so the next GetOrSet runs its
            // factory and gives 6.
            var ignored = _cache.GetOrSetDependencyCache("ignored", entry =>
            {
                entry.Ignore = true;
                return 5;
            });
            Assert.Equal(5, ignored.Value);
            Assert.False(ignored.IsCached);
            Assert.Equal(6, _cache.GetOrSet("ignored", _ => 6));

            // A dependency on an empty key or on an ignored result leaves the new entry not
            // cached, so both keys read 0.
            Assert.False(_cache.Set("b", 1, _cache.GetKeyDependency("missing")).IsCached);
            Assert.False(_cache.Set("c", 1, ignored).IsCached);
            Assert.Equal(0, _cache.Get<int>("b"));
            Assert.Equal(0, _cache.Get<int>("c"));
        }

        [Fact]
        public void ChangeCallbacksCanBeDisposed()
        {
            var a = _cache.Set("a", 1);
            var calls = new List<object>();
            a.RegisterChangeCallback(calls.Add, "kept");
            // Disposing this registration at once leaves only "kept" recorded when "a" is removed.
            a.RegisterChangeCallback(calls.Add, "disposed").Dispose();

            _cache.Remove("a");

            Assert.Equal(["kept"], calls);
        }

        [Fact]
        public void RefreshesOnceTheRefreshTimeHasPassed()
        {
            // runs is shared by both keys: "a" gets run 1 and keeps it within the hour, while "b"
            // with a zero refresh time runs on each call, giving 2 then 3.
            var runs = 0;
            int Next(ICalraraCacheEntry _) => ++runs;

            Assert.Equal(1, _cache.GetAndRefreshIfNeeded("a", TimeSpan.FromHours(1), Next));
            Assert.Equal(1, _cache.GetAndRefreshIfNeeded("a", TimeSpan.FromHours(1), Next));
            Assert.Equal(1, _cache.GetAsRefreshableCache<int>("a").RawValue);
            // Expires is in Unix milliseconds and lies ahead of now after a one-hour refresh.
            Assert.True(_cache.GetAsRefreshableCache<int>("a").Expires > DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());

            Assert.Equal(2, _cache.GetAndRefreshIfNeeded("b", TimeSpan.Zero, Next));
            Assert.Equal(3, _cache.GetAndRefreshIfNeeded("b", TimeSpan.Zero, Next));
        }

        [Fact]
        public void SessionStateValidatesOncePerSession()
        {
            var session = new SessionCacheStateManager();

            // Without a session the result is true; with one, the first call for a key is false
            // and later ones true, and a new session starts again at false.
            Assert.True(_cache.ValidateWithSessionCacheState("k", null));
            Assert.False(_cache.ValidateWithSessionCacheState("k", session));
            Assert.True(_cache.ValidateWithSessionCacheState("k", session));
            Assert.False(_cache.ValidateWithSessionCacheState("k", new SessionCacheStateManager()));
        }

        [Fact]
        public void HandlersSeeGetsSetsAndRemovalsUntilUnregistered()
        {
            var seen = new List<string>();
            // The get handler refuses "blocked", so GetOrSet misses, runs its factory and stores
            // 2, which is why "set blocked" appears twice.
            var unregisterGet = _cache.RegisterOnGetHandler(key => key != "blocked");
            var unregisterSet = _cache.RegisterOnSetHandler(key => seen.Add("set " + key));
            var unregisterRemoved = _cache.RegisterOnRemovedHandler(key => seen.Add("removed " + key));

            _cache.Set("blocked", 1);
            Assert.Equal(2, _cache.GetOrSet("blocked", _ => 2));
            _cache.Set("a", 1);
            _cache.Set("a", 2);
            _cache.Remove("a");
            Assert.Equal(["set blocked", "set blocked", "set a", "set a", "removed a"], seen);

            unregisterGet();
            unregisterSet();
            unregisterRemoved();
            _cache.Set("a", 1);
            _cache.Remove("a");
            // With the handlers unregistered, "blocked" reads as the 2 stored by GetOrSet and no
            // more events are recorded.
            Assert.Equal(2, _cache.Get<int>("blocked"));
            Assert.Equal(5, seen.Count);
        }
    }
}
