/*
 * Checks how the configured HTTP client for CalraraServiceApi builds a request from the
 * configurations layered on it. Each test gets a provider from the collection fixture in
 * InitializeAsync and opens one scope, and the client is resolved from that scope. DisposeAsync
 * disposes the scope and then the provider. BuildAsync turns each client into a GET request for
 * one relative path. It flattens that request into its URI string and a case-insensitive header
 * map, which the tests compare with the expected query strings, headers and Cookie line.
 */
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Tests.Start;
using Calrara.Fx.Users;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Calrara.Fx.Tests.Http
{
    /// <summary>
    /// xUnit gives every test class in this collection the same fixture instance and does not run
    /// those classes in parallel with each other.
    /// </summary>
    [Collection(StartCollection.Name)]
    public class ConfiguredHttpClientTests : IAsyncLifetime
    {
        private readonly StandInFixture fixture;
        /// <summary>
        /// Set in InitializeAsync, so it is null until xUnit has run that method.
        /// </summary>
        private ServiceProvider provider;
        private IServiceScope scope;

        public ConfiguredHttpClientTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        public async Task InitializeAsync()
        {
            provider = await fixture.StartAsync();
            scope = provider.CreateScope();
        }

        public async Task DisposeAsync()
        {
            // The scope was created from the provider, so it is disposed first.
            scope.Dispose();
            await provider.DisposeAsync();
        }

        /// <summary>
        /// Read anew from the scope on each access; the tests expect each Add, Remove or Run call
        /// to return a new client and leave this shared one unchanged.
        /// </summary>
        private IConfiguredHttpClient<CalraraServiceApi> Client => scope.ServiceProvider.GetRequiredService<IConfiguredHttpClient<CalraraServiceApi>>();

        private static async Task<(string Uri, Dictionary<string, string> Headers)> BuildAsync(IConfiguredHttpClient client)
        {
            var request = await client.CreateRequestAsync("api/probe", HttpMethod.Get);
            // Repeated header values are joined with commas, so two "X-A" values read as "1,2";
            // the case-insensitive comparer lets "X-A" find a header that was added as "x-a".
            return (request.RequestUri.ToString(), request.Headers.ToDictionary(h => h.Key, h => string.Join(",", h.Value), StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Builds a new configuration from the current Value on every call, which lets a test tell
        /// whether a configuration is read when it is added or when the request is built.
        /// </summary>
        private class Source : IHttpRequestConfiguration
        {
            public string Value { get; set; }
            public HttpRequestConfiguration GetRequestConfig()
            {
                var config = new HttpRequestConfiguration();
                config.Headers.Add("X-Source", Value);
                config.QueryParameters.Add("source", Value);
                config.Cookies.Add("src", Value);
                return config;
            }
        }

        [Fact]
        public async Task ConfigurationsAreReadWhenARequestIsBuiltAndLeaveTheSharedClientAlone()
        {
            var source = new Source { Value = "early" };
            var configured = Client.AddHttpRequestConfiguration(source).AddQueryParameters("name", null).AddCookies(new HttpRequestConfigurationCookies { { "b", "2" } });
            // Changed after the configuration was added; the expected "late" values show that the
            // configuration is read only when the request is built.
            source.Value = "late";

            var (uri, headers) = await BuildAsync(configured);
            var (sharedUri, sharedHeaders) = await BuildAsync(Client);

            // The null query value still appears, as "name=" with an empty value, after the
            // parameter taken from Source.
            Assert.Equal("api/probe?source=late&name=", uri);
            Assert.Equal("late", headers["X-Source"]);
            // Cookies from all configurations end up in one Cookie header, joined with "; " in the
            // order they were added.
            Assert.Equal("src=late; b=2", headers["Cookie"]);
            // This secret is not set by Source, so the test expects it to come from the client's
            // own credentials.
            Assert.Equal("stand-in-secret", headers["ClientSecret"]);
            Assert.Equal("api/probe", sharedUri);
            Assert.False(sharedHeaders.ContainsKey("X-Source"));
        }

        [Fact]
        public async Task OverwriteFlagsReplaceValuesOfTheSameName()
        {
            var first = new HttpRequestConfiguration();
            first.Headers.Add("X-A", "1");
            first.QueryParameters.Add("q", "1");
            var second = new HttpRequestConfiguration();
            second.Headers.Add("x-a", "2");
            second.QueryParameters.Add("q", "2");

            // Without overwrite flags, values of the same name are appended: headers give "1,2"
            // and the query gives "q=1&q=2".
            var (appendedUri, appended) = await BuildAsync(Client.AddHttpRequestConfiguration(first).AddHttpRequestConfiguration(second));
            // overWriteHeaders replaces only the header; the query still carries both q values, as
            // the assertion below expects.
            var (replacedUri, replaced) = await BuildAsync(Client.AddHttpRequestConfiguration(first).AddHttpRequestConfiguration(second, overWriteHeaders: true));
            var (queryUri, _) = await BuildAsync(Client.AddQueryParameters("q", "1").AddQueryParameters("q", "2", overWrite: true));

            Assert.Equal(("api/probe?q=1&q=2", "1,2"), (appendedUri, appended["X-A"]));
            Assert.Equal(("api/probe?q=1&q=2", "2"), (replacedUri, replaced["X-A"]));
            Assert.Equal("api/probe?q=2", queryUri);
        }

        [Fact]
        public async Task RemovalsAndClear()
        {
            var source = new Source { Value = "v" };
            var configured = Client.AddHttpRequestConfiguration(source).AddHeaders(new HttpRequestConfigurationHeaders { { "X-Keep", "k" } });

            // RemoveQueryParameters(source) drops the parameters that the given configuration
            // supplies, so the URI goes back to the bare path.
            var (removedUri, removed) = await BuildAsync(configured.RemoveHeaders("X-Source").RemoveQueryParameters(source).RemoveAllCookies());
            // Each chain starts again from configured, so the earlier RemoveAllCookies has no
            // effect here and only the Cookie header is left, even the client credential headers
            // are gone.
            var (_, noHeaders) = await BuildAsync(configured.RemoveAllHeaders());
            // Clearing drops the added configurations but keeps the client's own ClientId header.
            var (clearedUri, cleared) = await BuildAsync(configured.ClearHttpRequestConfiguration());

            Assert.Equal("api/probe", removedUri);
            Assert.False(removed.ContainsKey("X-Source") || removed.ContainsKey("Cookie"));
            Assert.Equal("k", removed["X-Keep"]);
            Assert.Equal(new[] { "Cookie" }, noHeaders.Keys);
            Assert.Equal("api/probe", clearedUri);
            Assert.False(cleared.ContainsKey("X-Keep"));
            Assert.True(cleared.ContainsKey("ClientId"));
        }

        [Fact]
        public async Task RunAsCurrentUserWithAndWithoutFallbackAndAsSystemUpdate()
        {
            // Resolved from the same scope as Client, so setting Token here changes the requests
            // that Client builds.
            var tokens = scope.ServiceProvider.GetRequiredService<ICalraraUserTokenProvider>();
            // No token is set yet, so no user token header is expected.
            var (_, noToken) = await BuildAsync(Client.RunAsCurrentUser());
            tokens.Token = new CalraraToken { TokenKey = "ada-token-key" };

            var (_, withFallback) = await BuildAsync(Client.RunAsCurrentUser(true));
            var (_, userOnly) = await BuildAsync(Client.RunAsCurrentUser(false));
            var (_, systemUpdate) = await BuildAsync(Client.AsSystemUpdate());

            // With fallback the request carries both the client credentials and the user token.
            // Without it, only the user token is sent.
            Assert.False(noToken.ContainsKey(IncludeUserCredentials.UserTokenHeaderName));
            Assert.True(withFallback.ContainsKey("ClientId") && withFallback.ContainsKey(IncludeUserCredentials.UserTokenHeaderName));
            // The header holds an encrypted token; GetDecryptedToken must give back the key that
            // was set.
            Assert.Equal("ada-token-key", tokens.GetDecryptedToken(userOnly[IncludeUserCredentials.UserTokenHeaderName]).TokenKey);
            Assert.False(userOnly.ContainsKey("ClientId") || userOnly.ContainsKey("ClientSecret"));
            // The flag is written as bool.ToString(), so the value is "True".
            Assert.Equal("True", systemUpdate["IsSystemUpdate"]);
        }
    }
}
