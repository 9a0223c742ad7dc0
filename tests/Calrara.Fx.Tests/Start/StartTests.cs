/*
 * Checks the client side of a host start against the server run by StandInFixture. It covers
 * default registrations, a host override of the queue service, startup singletons and the
 * in-process queue bus. It also covers calls that reach the server for tags, email, translation
 * and user tokens, and the 401 paths caused by a wrong secret or a token the server cannot
 * decrypt. Each test builds and disposes its own provider and scope; effects on the server are
 * read from fixture.State.
 */
using Calrara.Fx.Caching;
using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.HostConfiguration;
using Calrara.Fx.Models.Queues;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.SystemEmail;
using Calrara.Fx.Models.Translation;
using Calrara.Fx.Queues;
using Calrara.Fx.SystemEmail;
using Calrara.Fx.Tags;
using Calrara.Fx.Translation;
using Calrara.Fx.Users;
using CalraraStubs.Host;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Calrara.Fx.Tests.Start
{
    [Collection(StartCollection.Name)]
    public class StartTests
    {
        private readonly StandInFixture fixture;

        public StartTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Records that the startup run reached it; the first test registers it as a startup
        /// singleton and asserts Ran.
        /// </summary>
        private class StartupProbe : IStartupOperation
        {
            public bool Ran { get; private set; }
            public ValueTask RunAsStartupAsync()
            {
                Ran = true;
                return ValueTask.CompletedTask;
            }
        }

        /// <summary>
        /// Minimal host implementation used only to see that a host registration replaces the
        /// default queue service; reads return default, which is a completed ValueTask holding
        /// null.
        /// </summary>
        private class HostQueueService : IQueueService
        {
            public ValueTask<QueueMessage> CreateQueueMessageAsync(QueueMessage queueMessage) => ValueTask.FromResult(queueMessage);
            public ValueTask<QueueMessage> GetQueueMessageAsync(Guid id) => default;
            public ValueTask UpdateQueueMessageProgressAsync(Guid id, QueueMessageProgress status) => default;
            public ValueTask<QueueMessageProgress> GetQueueMessageProgressAsync(Guid id) => default;
        }

        [Fact]
        public async Task HostStartResolvesServicesAndBuildsStartupSingletons()
        {
            using var provider = await fixture.StartAsync(configuration =>
            {
                // Replacing the default start callback means the required AddCalraraFx call has to
                // be repeated here before the extra startup singleton is added.
                CalraraNetStandardConfiguration.Instance.AddCalraraFx(StandInHost.Required(configuration));
                CalraraNetStandardConfiguration.Instance.AddStartupSingleton().For(_ => new StartupProbe());
            });
            using var scope = provider.CreateScope();

            // Resolvable from the root provider and already run, because StartAsync instantiated
            // all startup singletons.
            Assert.True(provider.GetRequiredService<StartupProbe>().Ran);
            Assert.Equal("QueueServiceOverHttp", scope.ServiceProvider.GetRequiredService<IQueueService>().GetType().Name);
            // One cache instance sits behind both interfaces, and the targeted wrapper exposes the
            // same synchronized cache.
            Assert.Same(provider.GetRequiredService<ICalraraMemoryDependencyCache>(), provider.GetRequiredService<ICalraraMemoryCache>());
            Assert.Same(provider.GetRequiredService<ICalraraSynchronizedMemoryCache>(), provider.GetRequiredService<CalraraTargetedSynchronizedMemoryCache>().Instance);
        }

        [Fact]
        public async Task AHostOverrideWinsOverTheDefault()
        {
            // Starts from empty options and adds each part by hand, registering HostQueueService
            // through the service-bus builder.
            using var provider = await fixture.StartAsync(configuration => CalraraNetStandardConfiguration.Instance.AddCalraraFxWithEmptyOptions(options => options
                .AddFxDefault(StandInHost.Default(configuration))
                .AddFxAuthentication(StandInHost.Authentication, StandInHost.SignIn)
                .AddFxServiceBus(StandInHost.ServiceBus, bus => bus.AddQueueService<HostQueueService>())
                .AddFxBusinessServices()));
            using var scope = provider.CreateScope();

            Assert.IsType<HostQueueService>(scope.ServiceProvider.GetRequiredService<IQueueService>());
            // The bus is registered once even though the options were assembled by hand.
            Assert.Single(provider.GetServices<IQueueBus>());
        }

        [Fact]
        public async Task TheQueueBusKeepsEachMessagesProgress()
        {
            using var provider = await fixture.StartAsync();
            var bus = provider.GetRequiredService<IQueueBus>();
            var queue = new Queues.Queue<QueueMessage>("start-queue");

            // Enqueued before any handler is registered, yet reported Completed later, so the
            // handler also gets messages queued earlier.
            var early = await bus.EnqueueAsync(queue, new QueueMessage());
            // Sent with a different extension Guid, so this handler does not take it and it stays
            // Queued.
            var otherExtension = await bus.EnqueueAsync(queue, new QueueMessage(), Guid.NewGuid());
            // The handler throws for the "fail" message, which is recorded as Failed progress.
            bus.DequeueAsync(queue, m => m.Message == "fail" ? throw new InvalidOperationException() : Task.CompletedTask);
            var failed = await bus.EnqueueAsync(queue, new QueueMessage { Message = "fail" });

            Assert.Equal(QueueMessageStatus.Completed, (await bus.GetProgress(early)).Status);
            Assert.Equal(QueueMessageStatus.Queued, (await bus.GetProgress(otherExtension)).Status);
            Assert.Equal(QueueMessageStatus.Failed, (await bus.GetProgress(failed)).Status);
            Assert.Null(await bus.GetProgress(Guid.NewGuid()));
        }

        [Fact]
        public async Task TagsAreEnsuredFoundAndRemoved()
        {
            using var provider = await fixture.StartAsync();
            using var scope = provider.CreateScope();
            var tags = scope.ServiceProvider.GetRequiredService<ITagsService>();

            var ensured = (await tags.EnsureAsync(new List<string> { "start-alpha", "start-beta" })).ToList();
            // Matching ignores case: ensuring "START-ALPHA" returns the existing tag with the same
            // id.
            var again = await tags.EnsureAsync(new List<string> { "START-ALPHA" });
            // With the arguments 2 and 1, the search for "start-" returns only start-beta.
            var page = await tags.FindAsync("start-", 2, 1);
            await tags.RemoveAsync(new List<string> { "start-alpha" });
            // After start-alpha is removed, only start-beta matches the prefix.
            var left = await tags.FindAsync("start");

            Assert.Equal(new[] { "start-alpha", "start-beta" }, ensured.Select(t => t.Name));
            Assert.Equal(ensured[0].Id, again.Single().Id);
            Assert.Equal("start-beta", page.Single().Name);
            Assert.Equal("start-beta", left.Single().Name);
        }

        [Fact]
        public async Task AWrongClientSecretIsUnauthorized()
        {
            using var provider = await fixture.StartAsync(clientSecret: "wrong");
            using var scope = provider.CreateScope();

            await Assert.ThrowsAsync<UnauthorizedAccessException>(async () => await scope.ServiceProvider.GetRequiredService<ITagsService>().FindAsync("x"));
        }

        [Fact]
        public async Task AUserTokenTheServerCannotDecryptIsUnauthorized()
        {
            // Changes the client's token passphrase so it no longer matches the one the server was
            // configured with, and the server cannot read the token.
            using var provider = await fixture.StartAsync(hostServices: services => services.PostConfigure<StandInSettings>(s => s.TokenPassphrase = "another passphrase"));
            using var scope = provider.CreateScope();
            scope.ServiceProvider.GetRequiredService<ICalraraUserTokenProvider>().Token = new CalraraToken { TokenKey = "ada-token-key" };

            await Assert.ThrowsAsync<UnauthorizedAccessException>(async () => await scope.ServiceProvider.GetRequiredService<ITagsService>().FindAsync("x"));
        }

        [Fact]
        public async Task EachStartTakesItsOwnCacheFlags()
        {
            // The first provider turns the synchronized cache off and is disposed before the next
            // start, which gets the cache again; the flag does not carry over between starts.
            using (var local = await fixture.StartAsync(c => CalraraNetStandardConfiguration.Instance.AddCalraraFx(StandInHost.Required(c), o => o.ConfigureFxCaches(caches => caches.UseSynchronizedMemoryCache = false))))
                Assert.Null(local.GetService<ICalraraSynchronizedMemoryCache>());
            using var next = await fixture.StartAsync();

            Assert.NotNull(next.GetService<ICalraraSynchronizedMemoryCache>());
        }

        [Fact]
        public async Task SystemEmailIsSentThroughTheCloudApi()
        {
            using var provider = await fixture.StartAsync();
            using var scope = provider.CreateScope();

            await scope.ServiceProvider.GetRequiredService<ISystemEmailService>().SendAsync(new EmailMessage { To = { "ada@example.test" }, Subject = "start-mail" });

            // The server records each email it accepts, so delivery is checked on the server side.
            Assert.Contains(fixture.State.SentEmails, m => m.Subject == "start-mail" && m.To.Single() == "ada@example.test");
        }

        [Fact]
        public async Task AFailedSendIsLoggedAndThrows()
        {
            var logger = new ListLogger();
            // The wrong secret makes the email call fail with 401, and the logger captures what
            // the service writes before it rethrows.
            using var provider = await fixture.StartAsync(clientSecret: "wrong", logger: logger);
            using var scope = provider.CreateScope();

            var error = await Assert.ThrowsAsync<Exception>(() => scope.ServiceProvider.GetRequiredService<ISystemEmailService>().SendAsync(new EmailMessage { Subject = "never" }));

            // The thrown message wraps the logged one, which in turn includes the server's status
            // code.
            Assert.StartsWith("Error: Unable to send email. Message:An error occurred when Calrara trying to send email", error.Message);
            Assert.Contains(logger.Entries, e => e.StartsWith("An error occurred when Calrara trying to send email to Calrara Cloud.: Error occurred in SendEmailAsync - the response from server was: 401"));
            Assert.DoesNotContain(fixture.State.SentEmails, m => m.Subject == "never");
        }

        [Fact]
        public async Task TextsAreTranslatedToEachLanguage()
        {
            using var provider = await fixture.StartAsync();
            using var scope = provider.CreateScope();
            var translator = scope.ServiceProvider.GetRequiredService<ITranslatorTextService>();

            var results = await translator.TranslateAsync(new TranslationRequest { Texts = { "Hello", "Bye" }, ToLanguages = { "nb-NO", "sv-SE" } });

            // One result per requested language, in request order; the server prefixes each text
            // with its language in brackets.
            Assert.Equal(new[] { "nb-NO", "sv-SE" }, results.Select(r => r.Language));
            Assert.Equal(new[] { "[sv-SE] Hello", "[sv-SE] Bye" }, results[1].Texts);
            Assert.EndsWith("/api/translation/translate", (await translator.GetTranslationSettingsAsync()).Endpoint);
        }

        [Fact]
        public async Task AnEncryptedUserTokenSetsTheContextIdentity()
        {
            using var provider = await fixture.StartAsync();
            using var scope = provider.CreateScope();
            var tokens = scope.ServiceProvider.GetRequiredService<ICalraraUserTokenProvider>();
            // The token is encrypted in one scope and applied in another, as when a request
            // carries it to a new scope.
            tokens.Token = new CalraraToken { TokenKey = "bo-token-key" };
            var encrypted = tokens.GetEncryptedToken();

            using var receiving = provider.CreateScope();
            await receiving.ServiceProvider.GetRequiredService<IUserContextHandler>().ApplyUserCredentialAsync(encrypted);

            // The identity string is "User:" followed by the same Guid as the Bo field in
            // ServicesTests.
            Assert.Equal("User:a3c5e7f9-1b2d-4f6a-8c0e-000000000002", receiving.ServiceProvider.GetRequiredService<Contexts.ICalraraContext>().Identity.ToString());
            Assert.Equal("bo-token-key", receiving.ServiceProvider.GetRequiredService<ICalraraUserTokenProvider>().Token.TokenKey);
        }

        [Fact]
        public async Task AScopedContextGetsItsParameters()
        {
            using var provider = await fixture.StartAsync(hostServices: services => services.AddScoped<IScopedContextProvider, HostParams>());
            using var scope = provider.CreateScope();
            // Dynamic parameters are strings; the scoped context parses "True" into a bool and the
            // text into a Guid.
            scope.ServiceProvider.GetRequiredService<IDynamicScopedContextProvider>().SetParameters(new Dictionary<string, string> { ["isSystemUpdate"] = "True", ["AppInstanceId"] = "9b1c2d3e-4f50-4a6b-8c7d-0e1f2a3b4c5d" });

            var context = scope.ServiceProvider.GetRequiredService<ICalraraScopedContext>();

            Assert.True(context.IsSystemUpdate);
            Assert.Equal(new Guid("9b1c2d3e-4f50-4a6b-8c7d-0e1f2a3b4c5d"), context.AppInstanceId);
            // Language is not among the dynamic parameters, so it comes from the host's HostParams
            // provider.
            Assert.Equal("from-host", context.Language);
            // For an unknown name, the host provider returns an empty string rather than null.
            Assert.Equal("", scope.ServiceProvider.GetRequiredService<IScopedContextResolver>().GetParamValues("Missing")["Missing"]);
        }

        private class HostParams : IScopedContextProvider
        {
            /// <summary>
            /// Maps each requested name through GetParamValue; ToDictionary throws if the same name
            /// is requested twice.
            /// </summary>
            public Dictionary<string, string> GetParams(IReadOnlyList<string> paramNames) => paramNames.ToDictionary(n => n, GetParamValue);
            public string GetParamValue(string paramName) => paramName == "Language" ? "from-host" : "";
        }
    }
}
