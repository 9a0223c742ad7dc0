using Calrara.Fx.HostConfiguration;
using CalraraStubs.Host;
using CalraraStubs.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xunit;

namespace Calrara.Fx.Tests.Start
{
    /// <summary>
    /// Runs the stand-in server on a free loopback port and does a host's start against it.
    /// The start goes through one shared configuration, so its tests share one collection.
    /// </summary>
    public class StandInFixture : IAsyncLifetime
    {
        /// <summary>
        /// The secret tests treat as accepted; passing any other value makes the server answer 401.
        /// </summary>
        public const string ClientSecret = "stand-in-secret";

        /// <summary>
        /// Null until InitializeAsync has started the server.
        /// </summary>
        public WebApplication Server { get; private set; }

        public PlatformState State => Server.Services.GetRequiredService<PlatformState>();

        public async Task InitializeAsync()
        {
            // Port 0 lets the operating system pick a free port, and the Warning log level keeps
            // test output short.
            Server = StandInServer.Create(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            await Server.StartAsync();
        }

        public async Task DisposeAsync() => await Server.DisposeAsync();

        /// <summary>
        /// Configuration, AddCalraraFx (or the given options), service configuration and the
        /// startup singletons, as a host does them, with the host's own services; log entries go
        /// to <paramref name="logger"/>.
        /// </summary>
        public async Task<ServiceProvider> StartAsync(Action<IConfiguration> addCalraraFx = null, string clientSecret = ClientSecret, ListLogger logger = null, Action<IServiceCollection> hostServices = null)
        {
            // Read after the server has started, so the address carries the real port and not 0.
            var url = Server.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            var settings = new Dictionary<string, string>
            {
                ["CalraraAppSettings:CalraraSecuritySettings:ClientId"] = "5a1f7e52-3c1d-4b7a-9e0f-2d6c8b4a1e01",
                ["CalraraAppSettings:CalraraSecuritySettings:ClientSecret"] = clientSecret,
                ["CalraraAppSettings:CalraraEnvironmentSettings:AzureTenantId"] = "7d2b9c41-6e3a-4f58-b1d0-9a8c7e6f5d40",
                ["CalraraStubs:ExtensionId"] = "e1a2b3c4-d5e6-4f70-8a9b-0c1d2e3f4a5b",
                ["CalraraStubs:TokenPassphrase"] = "stand-in-token-passphrase",
            };
            // Each service gets indexed keys, so they bind as a list: for i = 1 the keys are
            // CalraraStubs:Services:1:Id with the CloudApi id and CalraraStubs:Services:1:Url with
            // the server address.
            var serviceIds = new[] { global::Calrara.Fx.Models.SharedConstants.CalraraServices.Core.Id, global::Calrara.Fx.Models.SharedConstants.CalraraServices.CloudApi.Id, global::Calrara.Fx.Models.SharedConstants.CalraraServices.Translator.Id };
            for (var i = 0; i < serviceIds.Length; i++)
            {
                settings[$"CalraraStubs:Services:{i}:Id"] = serviceIds[i].ToString();
                settings[$"CalraraStubs:Services:{i}:Url"] = url;
            }
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).DoCalraraConfigurations().DoCalraraFinalBuildOfConfigurations().Build();

            (addCalraraFx ?? (c => CalraraNetStandardConfiguration.Instance.AddCalraraFx(StandInHost.Required(c))))(configuration);
            var services = new ServiceCollection();
            if (logger != null)
                services.AddLogging(builder => builder.AddProvider(logger));
            // Host services are added before DoCalraraServiceConfigurations runs, which lets tests
            // register their own providers or post-configure StandInSettings.
            hostServices?.Invoke(services);
            var provider = services.DoCalraraServiceConfigurations().BuildServiceProvider();
            // Startup singletons are built before the provider is returned, so a probe has already
            // run when the test first sees it.
            await provider.GetRequiredService<IStartupSingletons>().InstantiateAllAsync(provider);
            return provider;
        }
    }

    /// <summary>
    /// xUnit gives every class in this collection one shared StandInFixture and runs their tests
    /// one at a time.
    /// </summary>
    [CollectionDefinition(Name)]
    public class StartCollection : ICollectionFixture<StandInFixture>
    {
        public const string Name = "Start";
    }
}
