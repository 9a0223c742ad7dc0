using Calrara.Fx.AzureAd;
using Calrara.Fx.Identities;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Identities.PropertyBag;
using Calrara.Fx.Models.Language;
using Calrara.Fx.Models.Properties.Definitions;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Users;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Calrara.Fx.Models.SharedConstants.IdentityProperties;

namespace Calrara.Fx.Tests.Start
{
    /// <summary>
    /// The identity service through the start against the stand-in server's seed
    /// (standin-data.json, standin-identities.json).
    /// </summary>
    [Collection(StartCollection.Name)]
    public class IdentityServiceTests : IDisposable
    {
        /// <summary>
        /// Nobody (9) has no seed entry. It makes GetUserGroupsAsync throw, and it resolves to null
        /// or is dropped from batch results.
        /// </summary>
        private static readonly UserIdentity Ada = User(1), Bo = User(2), Cy = User(3), Nobody = User(9);
        private static readonly GroupIdentity Engineering = Group(1), Platform = Group(2), Sales = Group(3), Readers = Group(4);
        private static readonly DynamicGroupIdentity EngineersInNorway = new(new Guid("c5e7a9b1-3d4f-4b6c-8e2a-000000000001")), VisitorsFromNorway = new(new Guid("c5e7a9b1-3d4f-4b6c-8e2a-000000000003"));
        private static readonly AnonymousIdentity Visitor = new(new Guid("d6f8b0c2-4e5a-4c7d-9f3b-000000000001"));

        /// <summary>
        /// n has to be a single digit: the last Guid group needs 12 hex digits, so 1 gives
        /// 000000000001, while 10 would give 13 digits and the Guid constructor would throw.
        /// </summary>
        private static UserIdentity User(int n) => new(new Guid($"a3c5e7f9-1b2d-4f6a-8c0e-00000000000{n}"));
        private static GroupIdentity Group(int n) => new(new Guid($"b4d6f8a0-2c3e-4a5b-9d1f-00000000000{n}"));

        private readonly StandInFixture fixture;
        /// <summary>
        /// xUnit makes a new instance per test and calls Dispose after it, so this list holds only
        /// the current test's hosts.
        /// </summary>
        private readonly List<ServiceProvider> providers = new();

        public IdentityServiceTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        public void Dispose() => providers.ForEach(p => p.Dispose());

        /// <summary>The identity service of a new scope, signed in as the user of the token key when given.</summary>
        private async Task<IIdentityService> StartAsync(string tokenKey = null)
        {
            providers.Add(await fixture.StartAsync());
            // The provider just added is the last one, so each call gets a scope of its own host.
            var scope = providers[^1].CreateScope();
            // Without a token key no user is signed in, and current-user calls such as
            // RemoveCurrentUserUiLanguageAsync throw.
            if (tokenKey != null)
                scope.ServiceProvider.GetRequiredService<ICalraraUserTokenProvider>().Token = new CalraraToken { TokenKey = tokenKey };
            return scope.ServiceProvider.GetRequiredService<IIdentityService>();
        }

        [Fact]
        public async Task GroupMembersUsersAndMembershipFollowNestedGroups()
        {
            var identities = await StartAsync("ada-token-key");

            // Engineering's direct members are Ada as a user and Platform as a nested group.
            var members = await identities.GetGroupMembersAsync(Engineering);
            // With false only direct users count: Readers has none of its own, although it gains
            // users through nesting.
            var users = await identities.GetGroupsUsersAsync(new[] { Engineering, Readers }, false);
            // The default form follows nesting: Ada comes through Engineering, and Cy through
            // Platform, which is in Engineering, which is in Readers.
            var transitiveUsers = await identities.GetGroupsUsersAsync(new[] { Readers });
            var membership = await identities.CheckUserMemberOfGroupsAsync(Cy, new[] { Readers, Sales });

            Assert.Equal(new AuthenticatableIdentity[] { Ada }, members.Users);
            Assert.Equal(new[] { Platform }, members.Groups);
            Assert.Equal(new[] { Ada }, users[Engineering]);
            Assert.Empty(users[Readers]);
            Assert.Equal(new[] { Ada, Cy }, transitiveUsers[Readers]);
            // Cy's only direct group is Platform. The transitive list adds the parents in order of
            // distance: Engineering, then Readers.
            Assert.Equal(new[] { Platform }, await identities.GetUserGroupsAsync(Cy, false));
            Assert.Equal(new[] { Platform, Engineering, Readers }, await identities.GetUserGroupsAsync(Cy, true));
            // Cy counts as a member of Readers through that chain, but not of Sales.
            Assert.Equal((true, false), (membership[Readers], membership[Sales]));
            // Ownership is checked for the signed-in Ada. She owns Engineering but not Platform.
            Assert.Equal((true, false), (await identities.CheckCurrentUserIsGroupOwnerAsync(Engineering), await identities.CheckCurrentUserIsGroupOwnerAsync(Platform)));
        }

        [Fact]
        public async Task DynamicGroupsFollowTheirRules()
        {
            var identities = await StartAsync();

            // The empty Guid names no dynamic group. It comes back as a key with a null rule set
            // rather than being left out or throwing.
            var ruleSets = await identities.GetDynamicGroupWithRuleSetAsync(EngineersInNorway, new DynamicGroupIdentity(Guid.Empty));

            // Ada matches both rule sets. The visitor, whose Country is Norway (see the resolve
            // test), matches only VisitorsFromNorway.
            Assert.Equal(new[] { EngineersInNorway, VisitorsFromNorway }, await identities.GetUserDynamicGroupsAsync(Ada));
            Assert.Equal(new[] { VisitorsFromNorway }, await identities.GetAnonymousDynamicGroupsAsync(Visitor));
            Assert.Equal(new[] { "Department", "Country" }, ruleSets[EngineersInNorway].Rules.Select(r => r.PropertyName));
            // Rules are returned in their stored order, Department before Country.
            Assert.Null(ruleSets[new DynamicGroupIdentity(Guid.Empty)]);
        }

        [Fact]
        public async Task IdentitiesAreFoundByOldIdentifiersProviderIdentitiesAndUniqueNames()
        {
            var identities = await StartAsync();

            // Identifiers with no match, like the "gone" one, are left out, so only Ada's entry
            // remains.
            var old = await identities.GetIdentityWithOldIdentifiersAsync(new[] { "i:0#.f|membership|ada@corp.example.test", "i:0#.f|membership|gone" });
            // One provider lookup can return users and groups alike. "cy" matches no provider id
            // and is omitted, leaving Bo then Sales.
            var byProvider = await identities.GetIdentitiesWithProviderIdentitiesAsync(BuiltInIdentityProviderIds.DefaultAd, "0a1b2c3d-4e5f-4a6b-8c7d-00000000a002", "0a1b2c3d-4e5f-4a6b-8c7d-00000000b003", "cy");
            // The uppercase spelling still finds Ada, and the result is keyed by the caller's
            // spelling. "cy" is not a unique name, so it gets no entry.
            var byName = await identities.GetIdentitiesWithUniqueNamesAsync(BuiltInIdentityProviderIds.DefaultAd, "ADA@corp.example.test", "cy");

            Assert.Equal(Ada, old.Single().Value);
            Assert.Equal(new Identity[] { Bo, Sales }, byProvider.Values);
            Assert.IsType<GroupIdentity>(byProvider["0a1b2c3d-4e5f-4a6b-8c7d-00000000b003"]);
            Assert.Equal(Ada, byName["ADA@corp.example.test"]);
            Assert.Single(byName);
        }

        [Fact]
        public async Task QueriesFilterOrderAndPage()
        {
            var identities = await StartAsync();

            // Excluding the sales department leaves two users, so Total is 2. Ordering by Country
            // descending and skipping one leaves Cy as the single item on the page.
            var users = await identities.QueryUsersAsync(new UserIdentityQuery
            {
                Filters = new QueryFilter { PropertyName = "Department", Operator = FilterOperator.NotEqual, PropertyValues = new List<object> { "sales" } },
                OrderBy = { new QueryOrder { PropertyName = "Country", Descending = true } },
                Skip = 1, ItemLimit = 1, IncludeTotal = true
            });
            // The Like filter matches "from norway" regardless of case, across identity types,
            // here an anonymous visitor and a dynamic group. IncludeTotal is not set, so Total
            // stays null.
            var all = await identities.QueryAsync(new IdentityQuery
            {
                Filters = new QueryFilter { PropertyName = "DisplayName", Operator = FilterOperator.Like, PropertyValues = new List<object> { "from norway" } },
                OrderBy = { new QueryOrder { PropertyName = "DisplayName" } }
            });

            Assert.Equal((2, Cy), (users.Total, users.Items.Single().Identity));
            Assert.Equal(new Identity[] { Visitor, VisitorsFromNorway }, all.Items.Select(i => i.Identity));
            Assert.IsType<ResolvedAnonymousIdentity>(all.Items[0]);
            Assert.Equal(IdentityTypes.DynamicGroup, Assert.IsType<ResolvedGroupIdentity>(all.Items[1]).Type);
            Assert.Null(all.Total);
        }

        [Fact]
        public async Task IdentitiesResolveOnceThenFromTheCache()
        {
            var identities = await StartAsync();

            // Nobody is dropped, and the keys follow the order of the request.
            var first = await identities.ResolveIdentitiesAsync(new Identity[] { Ada, Engineering, Nobody });
            var second = await identities.ResolveIdentitiesAsync(new Identity[] { Engineering, Ada });
            var byUsername = await identities.ResolveUserIdentitiesWithUsernamesAsync(new[] { "bo_partner.test#EXT#@corp.example.test" });
            // Matching an email ignores case and keys the result by the given string. The unknown
            // email is left out.
            var byEmail = await identities.ResolveUserIdentitiesWithEmailsAsync(new[] { "CY@example.test", "nobody@example.test" });

            Assert.Equal(new Identity[] { Ada, Engineering }, first.Keys);
            // The second call returns the very same objects, which shows the first resolve was
            // cached and reused.
            Assert.Same(first[Ada], second[Ada]);
            Assert.Same(first[Engineering], await identities.ResolveIdentityAsync(Engineering));
            Assert.Equal(Bo, byUsername.Values.Single().Identity);
            Assert.Equal(Cy, byEmail["CY@example.test"].Identity);
            Assert.Single(byEmail);
            Assert.Contains(Visitor, await identities.GetAnonymousIdentitiesAsync());
            Assert.Equal("Norway", (await identities.ResolveAnonymousIdentityAsync(Visitor)).Properties.GetText("Country"));
        }

        [Fact]
        public async Task AUiLanguageChangeIsSeenByTheNextResolve()
        {
            var identities = await StartAsync("cy-token-key");

            // Resolving first puts Cy in the cache. The later read of "fi" then shows that setting
            // the language invalidates that cached entry.
            await identities.ResolveUserIdentityAsync(Cy);
            await identities.SetCurrentUserUiLanguageAsync(new LanguageTagPropertyValue { Value = LanguageTag.fi });
            var set = await identities.ResolveUserIdentityAsync(Cy);
            await identities.RemoveCurrentUserUiLanguageAsync();

            Assert.Equal("fi", set.Properties.GetText("UiLanguage"));
            // After removal the next resolve no longer carries a UiLanguage at all, rather than
            // keeping "fi".
            Assert.Null((await identities.ResolveUserIdentityAsync(Cy)).Properties.GetText("UiLanguage"));
        }

        [Fact]
        public async Task TheCurrentUsersUiLanguageIsSetAndRemoved()
        {
            var identities = await StartAsync("bo-token-key");

            // Both calls return the user as stored after the change, so the set result already
            // carries "nb".
            var set = await identities.SetCurrentUserUiLanguageAsync(new LanguageTagPropertyValue { Value = LanguageTag.nb });
            var removed = await identities.RemoveCurrentUserUiLanguageAsync();

            Assert.Equal((Bo, "nb"), (set.Identity, set.Properties.GetText("UiLanguage")));
            Assert.Null(removed.Properties.GetText("UiLanguage"));
            // A scope with no signed-in user has no current user to change, and the call throws.
            await Assert.ThrowsAsync<Exception>(async () => await (await StartAsync()).RemoveCurrentUserUiLanguageAsync());
        }

        /// <summary>
        /// A bag model carrying a value, which is stored per user under its type.
        /// </summary>
        private class Color : UserPropertyBagModel
        {
            public string Value { get; set; }
        }

        /// <summary>
        /// A model with no fields. Here it carries a CalraraServiceId, so it can be read and
        /// removed per service.
        /// </summary>
        private class Size : UserPropertyBagModel
        {
        }

        [Fact]
        public async Task TheUserPropertyBagAddsReadsAndRemoves()
        {
            var identities = await StartAsync();
            var service = Guid.NewGuid();
            var bag = identities.GetUserPropertyBag(Cy);

            await bag.AddOrUpdateAsync(new Color { Value = "red" }, new Size { CalraraServiceId = service });
            // A second add of the same model type replaces "red" with "blue" instead of storing
            // both.
            await bag.AddOrUpdateAsync(new Color { Value = "blue" });
            var values = await bag.GetAllValuesAsync();
            // Removal goes by model type: the empty Color removes the stored blue one, and Size
            // stays.
            await bag.RemoveValuesAsync(new Color());
            // A new bag object reads the stored state, which shows the removal was persisted, not
            // just held in the first bag.
            var withoutColor = await identities.GetUserPropertyBag(Cy).GetAllValuesAsync();
            // Removing by service id takes Size away, leaving the bag empty.
            await bag.RemoveCalraraServiceValuesAsync(service);

            Assert.Equal("blue", values.GetModel<Color>().Value);
            Assert.IsType<Size>(values.GetServiceValues(service).Single());
            Assert.Null(withoutColor.GetModel<Color>());
            Assert.NotNull(withoutColor.GetModel<Size>());
            Assert.Empty((await bag.GetAllValuesAsync()).Values);
            // Values written for Cy do not appear in Ada's bag.
            Assert.Empty((await identities.GetUserPropertyBag(Ada).GetAllValuesAsync()).Values);
        }

        [Fact]
        public async Task AzureAdChecksReadTheResolvedUsersAndGroups()
        {
            var identities = await StartAsync();
            var resolved = await identities.ResolveIdentitiesAsync(new Identity[] { Ada, Bo, Cy, Engineering, Platform, Sales, Readers });
            // Local casts, since ResolveIdentitiesAsync returns the base resolved type and the
            // Azure AD checks are defined on the user and group types.
            ResolvedUserIdentity user(Identity i) => (ResolvedUserIdentity)resolved[i];
            ResolvedGroupIdentity group(Identity i) => (ResolvedGroupIdentity)resolved[i];

            // Bo is an Azure AD user flagged as external. Cy is in the seed but not an Azure AD
            // user.
            Assert.Equal((true, true, false), (user(Ada).IsAzureAdUser(), user(Bo).IsAzureAdUser(), user(Cy).IsAzureAdUser()));
            Assert.Equal((false, true, false), (user(Ada).IsAzureAdExternalUser(), user(Bo).IsAzureAdExternalUser(), user(Cy).IsAzureAdExternalUser()));
            // A user without an Azure AD object id gives Guid.Empty rather than throwing.
            Assert.Equal((new Guid("0a1b2c3d-4e5f-4a6b-8c7d-00000000a001"), Guid.Empty), (user(Ada).GetAzureAdObjectId(), user(Cy).GetAzureAdObjectId()));
            Assert.Equal((true, false), (group(Engineering).IsAzureAdGroup(), group(Readers).IsAzureAdGroup()));
            Assert.Equal((true, false), (group(Engineering).IsAzureAdSecurityGroup(), group(Platform).IsAzureAdSecurityGroup()));
            Assert.Equal((true, false), (group(Sales).IsAzureAdDynamicGroup(), group(Engineering).IsAzureAdDynamicGroup()));
            Assert.Equal((true, false), (group(Platform).IsM365Group(), group(Sales).IsM365Group()));
            // A group without an object id gives Guid.Empty, and a group without mail gives null.
            Assert.Equal((new Guid("0a1b2c3d-4e5f-4a6b-8c7d-00000000b001"), Guid.Empty), (group(Engineering).GetAzureAdObjectId(), group(Readers).GetAzureAdObjectId()));
            Assert.Equal(("engineering@example.test", null), (group(Engineering).GetAzureAdGroupMail(), group(Sales).GetAzureAdGroupMail()));
        }

        [Fact]
        public async Task AnUnknownUserIsAnErrorOrNullAndAnEmptyListIsEmpty()
        {
            var identities = await StartAsync();

            // The server error for an unknown user surfaces as a plain Exception whose message
            // names the method and the identity.
            var error = await Assert.ThrowsAsync<Exception>(() => identities.GetUserGroupsAsync(Nobody, true));

            Assert.Equal($"Error occurred in GetUserGroupsAsync - ServerError: No user {Nobody}", error.Message);
            // A single resolve of an unknown user gives null where the group call above threw.
            Assert.Null(await identities.ResolveUserIdentityAsync(Nobody));
            // Empty inputs give empty results, not errors, including the parameterless rule-set
            // call.
            Assert.Empty(await identities.GetGroupsMembersAsync(Array.Empty<GroupIdentity>()));
            Assert.Empty(await identities.CheckUserMemberOfGroupsAsync(Ada, Array.Empty<GroupIdentity>()));
            Assert.Empty(await identities.ResolveIdentitiesAsync(Array.Empty<Identity>()));
            Assert.Empty(await identities.GetDynamicGroupWithRuleSetAsync());
        }
    }
}
