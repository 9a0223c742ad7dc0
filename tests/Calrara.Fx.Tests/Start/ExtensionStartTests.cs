/*
 * Starts full hosts through the shared StandInFixture and checks what the extension-facing pieces
 * do once wired. An extension cache type wraps the host's synchronized cache, and two hosts on one
 * in-memory bus see each other's synchronized writes and removals. An app cache handler's
 * dependency fires when its definition changes, and the Graph client builds requests with no
 * token, an app token or the signed-in user's token. Each provider is disposed by its using
 * declaration when the test ends.
 */
using Calrara.Fx.Apps;
using Calrara.Fx.Caching;
using Calrara.Fx.HostConfiguration;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpClients.Generic;
using Calrara.Fx.Models.Apps;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Users;
using CalraraStubs.Host;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Calrara.Fx.Tests.Start
{
    /// <summary>
    /// What an extension adds to the start: its synchronized caches, an app cache handler and the
    /// Graph client.
    /// </summary>
    [Collection(StartCollection.Name)]
    public class ExtensionStartTests
    {
        private static readonly Guid ExtensionId = new("e1a2b3c4-d5e6-4f70-8a9b-0c1d2e3f4a5b");
        private readonly StandInFixture fixture;

        public ExtensionStartTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Empty subclass: only its type matters, as the service key the extension cache is
        /// registered and resolved under.
        /// </summary>
        private class ExtensionCache : ExtensionTargetedCalraraSynchronizedMemoryCache
        {
        }

        /// <summary>
        /// Exposes a way to drop the definition dependency key, which the handler builds with its
        /// protected GetAppDefinitionDependencyCacheKey, from the shared CacheHelper cache.
        /// </summary>
        private class AppCache(CalraraTargetedSynchronizedMemoryCache cache) : AppCacheHandler(cache)
        {
            public void DefinitionChanged(Guid appDefinitionId) => CacheHelper.Instance.Remove(GetAppDefinitionDependencyCacheKey(appDefinitionId));
        }

        [Fact]
        public async Task AnExtensionCacheIsTheSynchronizedCacheOfItsDeployedExtension()
        {
            using var provider = await fixture.StartAsync(hostServices: services => services.AddSynchronizedCacheForExtension<ExtensionCache>(ExtensionId));

            Assert.Same(provider.GetRequiredService<ICalraraSynchronizedMemoryCache>(), provider.GetRequiredService<ExtensionCache>().Instance);
            // Registering the same extension cache type twice throws while the collection is still
            // being built, with no host started.
            Assert.Throws<ArgumentException>(() => new ServiceCollection().AddSynchronizedCacheForExtension<ExtensionCache>(ExtensionId).AddSynchronizedCacheForExtension<ExtensionCache>(ExtensionId));
            // With an unknown extension id the start still succeeds. The ArgumentException only
            // comes when the cache is first resolved.
            using var unknown = await fixture.StartAsync(hostServices: services => services.AddSynchronizedCacheForExtension<ExtensionCache>(Guid.NewGuid()));
            Assert.Contains("not matching a deployed extension", Assert.Throws<ArgumentException>(() => unknown.GetRequiredService<ExtensionCache>()).Message);
        }

        [Fact]
        public async Task TwoProvidersOnOneBusShareTheSynchronizedCache()
        {
            // The one factory instance is captured by the start action, so both nodes publish and
            // listen on the same in-memory bus.
            var bus = new InMemoryMessageBusFactory();
            Action<IConfiguration> start = configuration => CalraraNetStandardConfiguration.Instance.AddCalraraFx(required => required
                .AddFxDefault(StandInHost.Default(configuration))
                .AddFxAuthentication(StandInHost.Authentication, StandInHost.SignIn)
                .AddFxServiceBus(b => b.AddMessageBus<InMemoryMessageBus>().AddMessageBusFactory(_ => bus).AddQueueBus<InMemoryQueueBus>()));
            using var node1 = await fixture.StartAsync(start);
            using var node2 = await fixture.StartAsync(start);
            var cache1 = node1.GetRequiredService<ICalraraSynchronizedMemoryCache>();
            var cache2 = node2.GetRequiredService<ICalraraSynchronizedMemoryCache>();

            // Set stays local, so cache2 holds 1 only for itself. SetAsSynchronized on cache1
            // stores 2 there and clears the key on cache2, which then reads the int default 0.
            cache2.Set("k", 1);
            cache1.SetAsSynchronized("k", 2);
            Assert.Equal((2, 0), (cache1.Get<int>("k"), cache2.Get<int>("k")));
            // The same rule covers removal: cache2's local 3 is gone after cache1 removes the key.
            cache2.Set("k", 3);
            cache1.Remove("k");
            Assert.Equal(0, cache2.Get<int>("k"));
        }

        [Fact]
        public async Task AChangedAppDefinitionDropsItsInstances()
        {
            using var provider = await fixture.StartAsync(hostServices: services => services.AddSingleton<AppCache>());
            var apps = provider.GetRequiredService<AppCache>();
            var app = new AppInstance { Id = Guid.NewGuid(), AppTemplateId = Guid.NewGuid(), AppDefinitionId = Guid.NewGuid() };
            var chains = new List<string>();
            // The callback records the reasons along each change chain as one space-joined string
            // per notification.
            apps.EnsureAppInstanceCacheDependency(app).RegisterCalraraCacheChangeCallback((_, _, chain) => chains.Add(string.Join(" ", chain.Select(c => c.Reason))), null);

            // A definition id the instance isn't tied to removes an unrelated key and must not
            // reach the instance's dependency.
            apps.DefinitionChanged(Guid.NewGuid());
            Assert.Empty(chains);
            apps.DefinitionChanged(app.AppDefinitionId);

            // Exactly one notification arrives. Its chain starts with the removed definition key
            // and passes two DependencyChanged hops before reaching the entry returned for the
            // instance.
            Assert.Equal("Removed DependencyChanged DependencyChanged", Assert.Single(chains));
        }

        [Fact]
        public async Task GraphRequestsCarryTheAppsOrTheUsersBearerToken()
        {
            using var provider = await fixture.StartAsync();
            using var scope = provider.CreateScope();
            var graph = scope.ServiceProvider.GetRequiredService<IConfiguredHttpClient<Office365GraphServiceApi>>();
            var tokens = scope.ServiceProvider.GetRequiredService<ICalraraUserTokenProvider>();

            // Without RunAsAppOnly or RunAsCurrentUser the request carries no Authorization
            // header.
            var plain = await graph.CreateRequestAsync("users", HttpMethod.Get);
            var appOnly = (await graph.RunAsAppOnly().CreateRequestAsync("users", HttpMethod.Get)).Headers.Authorization;
            var again = (await graph.RunAsAppOnly().CreateRequestAsync("users", HttpMethod.Get)).Headers.Authorization;
            tokens.Token = new CalraraToken { TokenKey = "bo-token-key" };
            var user = (await graph.RunAsCurrentUser().CreateRequestAsync("me", HttpMethod.Get)).Headers.Authorization;
            // An unknown key replaces it, so the next current-user request further down must fail.
            tokens.Token = new CalraraToken { TokenKey = "unknown" };

            Assert.Null(plain.Headers.Authorization);
            // The relative request URI "users" resolved against the client's base address gives
            // the full Graph v1.0 users endpoint.
            Assert.Equal("https://graph.microsoft.com/v1.0/users", new Uri((await scope.ServiceProvider.GetRequiredService<Office365GraphServiceApi>().HttpClientAsync()).BaseAddress, plain.RequestUri).ToString());
            Assert.Equal(("Bearer", "Bearer"), (appOnly.Scheme, user.Scheme));
            // All three bearer parameters differ: two app-only requests in a row do not get the
            // same token, and the user token differs from both.
            Assert.Equal(3, new[] { appOnly.Parameter, again.Parameter, user.Parameter }.Distinct().Count());
            await Assert.ThrowsAsync<UnauthorizedAccessException>(async () => await graph.RunAsCurrentUser().CreateRequestAsync("me", HttpMethod.Get));
            // A host started with a wrong client secret cannot get an app-only token, so the
            // request fails with UnauthorizedAccessException instead of going out unsigned.
            using var wrongClient = await fixture.StartAsync(clientSecret: "wrong");
            await Assert.ThrowsAsync<UnauthorizedAccessException>(async () => await wrongClient.CreateScope().ServiceProvider.GetRequiredService<IConfiguredHttpClient<Office365GraphServiceApi>>().RunAsAppOnly().CreateRequestAsync("users", HttpMethod.Get));
        }
    }
}
