/*
 * Checks caches shared between nodes: synchronized memory caches that talk over one
 * InMemoryMessageBusFactory, the provider that keeps one synchronized cache per extension, the key
 * helper on the targeted cache, and CalraraDistributedCache over an in-process
 * MemoryDistributedCache. _bus and _extensionId are fresh for each test, since xUnit builds a new
 * instance per test, so each test's nodes share only that test's bus.
 */
using Calrara.Fx.Caching;
using Calrara.Fx.Models.Deployments;
using CalraraStubs.Host;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using Xunit;

namespace Calrara.Fx.Tests.Caching
{
    public class SharedCacheTests
    {
        private readonly InMemoryMessageBusFactory _bus = new();
        private readonly Guid _extensionId = Guid.NewGuid();

        [Fact]
        public void SynchronizedSetAndRemoveReachTheOtherNode()
        {
            var node1 = Make.Node(_bus, _extensionId);
            var node2 = Make.Node(_bus, _extensionId);
            node1.Set("k", 1);
            var reasons = new List<CalraraCacheChangeReason>();
            // The last chain entry is node2's own entry, so its reason is recorded.
            node2.Set("k", 1).RegisterCalraraCacheChangeCallback((_, _, chain) => reasons.Add(chain[^1].Reason), null);

            // node1 keeps 2 while node2's copy is dropped rather than updated, so node2 reads 0 as
            // soon as the call returns.
            node1.SetAsSynchronized("k", 2);
            Assert.Equal(2, node1.Get<int>("k"));
            Assert.Equal(0, node2.Get<int>("k"));
            Assert.Equal([CalraraCacheChangeReason.SynchronizedRefresh], reasons);

            node2.Set("k", 3);
            // A plain Remove reaches node2, which held 3 until then.
            node1.Remove("k");
            Assert.Equal(0, node2.Get<int>("k"));
        }

        [Fact]
        public void OnlyStoredSynchronizedChangesOfTheSameExtensionReachOtherNodes()
        {
            var node1 = Make.Node(_bus, _extensionId);
            var node2 = Make.Node(_bus, _extensionId);
            var otherExtension = Make.Node(_bus, Guid.NewGuid());
            node2.Set("k", 1);
            otherExtension.Set("k", 1);

            // With "k" already on node1, neither the plain Set nor the GetOrSetAsSynchronized
            // calls nor the ignored result change node2, which still reads 1.
            node1.Set("k", 2);
            node1.GetOrSetAsSynchronized("k", _ => 3);
            node1.GetOrSetAsSynchronized("ignored", entry => entry.Ignore = true);
            node1.GetOrSetAsSynchronized("k", _ => 4);
            Assert.Equal(1, node2.Get<int>("k"));

            // After the removal node1 stores 5; node2 reads 0 while the node of another extension
            // id keeps 1.
            node1.Remove("k");
            node1.GetOrSetAsSynchronized("k", _ => 5);
            Assert.Equal(0, node2.Get<int>("k"));
            Assert.Equal(5, node1.Get<int>("k"));
            Assert.Equal(1, otherExtension.Get<int>("k"));
        }

        [Fact]
        public void ProviderUsesTheRegisteredInstanceOrKeepsOneItCreated()
        {
            var registered = Make.Node(_bus, _extensionId);
            var provider = new CalraraSynchronizedCacheProvider([new RegisterSynchorizedCacheInstance(registered)], Make.MemoryCache(), _bus, NullLogger<CalraraSynchronizedMemoryCache>.Instance, null);
            var extension = new CalraraExtension { ExtensionId = _extensionId };
            var other = new CalraraExtension { ExtensionId = Guid.NewGuid() };

            // The targeted cache for the registered extension returns the registered instance
            // itself.
            Assert.Same(registered, new CalraraTargetedSynchronizedMemoryCache(provider, new Extensions(extension)).Instance);
            // No stack trace exists before GetForExtension creates a cache for the other
            // extension; the same cache comes back on later calls and a stack trace is then
            // recorded.
            Assert.Null(provider.GetRegistrationStackTrace(other));
            var created = provider.GetForExtension(other);
            Assert.Equal(other.ExtensionId, created.ExtensionId);
            Assert.Same(created, provider.GetForExtension(other));
            Assert.NotNull(provider.GetRegistrationStackTrace(other));

            provider.BlockUntypedAccess(other);
            Assert.False(provider.AllowUntypedAccess(other));
            Assert.True(provider.AllowUntypedAccess(extension));
        }

        [Fact]
        public void KeyHelperOnTheTargetedCacheKeepsItsInterfaceType()
        {
            var targeted = new CalraraTargetedSynchronizedMemoryCache(
                new CalraraSynchronizedCacheProvider([], Make.MemoryCache(), _bus, NullLogger<CalraraSynchronizedMemoryCache>.Instance, null),
                new Extensions(new CalraraExtension { ExtensionId = _extensionId }));

            // The declaration compiles only if AddKeyHelper keeps the synchronized cache interface
            // as its type argument.
            ICalraraCacheWithKeyHelper<ICalraraSynchronizedMemoryCache> helper = targeted.Instance.AddKeyHelper(this);

            Assert.Same(targeted.Instance, helper.Instance);
            // CreateKey joins the owner's full type name and the parts with underscores.
            Assert.Equal(typeof(SharedCacheTests).FullName + "_a_b", helper.CreateKey("a", "b"));
        }

        [Fact]
        public async Task DistributedCacheRoundTripsJson()
        {
            var cache = new CalraraDistributedCache(new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions())));

            await cache.SetAsync("a", new CalraraExtension { ExtensionId = _extensionId });
            Assert.Equal(_extensionId, cache.Get<CalraraExtension>("a").ExtensionId);
            await cache.RemoveAsync("a");
            Assert.Null(await cache.GetAsync<CalraraExtension>("a"));
        }

        [Fact]
        public async Task DistributedGetOrSetStoresUnlessIgnoredAndRefreshes()
        {
            var cache = new CalraraDistributedCache(new MemoryDistributedCache(Options.Create(new MemoryDistributedCacheOptions())));
            var runs = 0;

            // runs is shared by all keys: the ignored 1 is not stored and reads 0, while "a"
            // stores 2 and returns it again without running.
            Assert.Equal(1, cache.GetOrSet("ignored", entry => { entry.Ignore = true; return ++runs; }));
            Assert.Equal(0, cache.Get<int>("ignored"));
            Assert.Equal(2, cache.GetOrSet("a", _ => ++runs));
            Assert.Equal(2, cache.GetOrSet("a", _ => ++runs));

            // With an hour to refresh, "r" keeps 3; with a zero refresh time "z" runs each call,
            // giving 4 then 5.
            Assert.Equal(3, await cache.GetAndRefreshIfNeededAsync("r", TimeSpan.FromHours(1), _ => Task.FromResult(++runs)));
            Assert.Equal(3, await cache.GetAndRefreshIfNeededAsync("r", TimeSpan.FromHours(1), _ => Task.FromResult(++runs)));
            Assert.Equal(4, await cache.GetAndRefreshIfNeededAsync("z", TimeSpan.Zero, _ => Task.FromResult(++runs)));
            Assert.Equal(5, await cache.GetAndRefreshIfNeededAsync("z", TimeSpan.Zero, _ => Task.FromResult(++runs)));
            Assert.Equal(3, cache.GetAsRefreshableCache<int>("r").Value);
            // A value from plain Set still reads as a refreshable entry, while "a" from GetOrSet
            // has a null Expires.
            cache.Set("plain", new CalraraExtension { ExtensionId = _extensionId });
            Assert.Equal(_extensionId, cache.GetAsRefreshableCache<CalraraExtension>("plain").Value.ExtensionId);
            Assert.Null(cache.GetAsRefreshableCache<int>("a").Expires);
        }
    }
}
