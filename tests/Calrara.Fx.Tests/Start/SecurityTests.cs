/*
 * Registers a custom BaseResourceEvaluator and uses ScopeAsync to start a host with it. ScopeAsync
 * can sign a user in through IUserContextHandler and set AppInstanceId on the dynamic scoped
 * context. The tests read roles and bindings from the permission store and change them. They push
 * those changes into the session or to a second node on the same bus. They authorize through
 * direct, group, dynamic group, parent role and rule grants. They also edit role permissions as
 * the current identity, hand unevaluable roles to a host resolver, and resolve role resources
 * through parent, rule and editable links, including cycles.
 */
using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.HostConfiguration;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Manifests.ServerSide;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Security;
using Calrara.Fx.Security.AzureAdResourceProviders;
using Calrara.Fx.Users;
using Calrara.Fx.Utilities;
using CalraraStubs.Host;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Calrara.Fx.Tests.Start
{
    /// <summary>
    /// A custom role's evaluator as an extension writes it: the resource of the app instance in the context.
    /// </summary>
    public class AppResourceEvaluator(IScopedContextResolver scopedContextResolver) : BaseResourceEvaluator(scopedContextResolver)
    {
        /// <summary>
        /// The parameterless forms pass an empty dictionary to the overloads that take a context.
        /// </summary>
        public override ValueTask<string> GetRoleResourceAsync() => GetRoleResourceAsync(new Dictionary<string, string>());
        public override ValueTask<Guid?> GetConnectedAppInstanceIdAsync() => GetConnectedAppInstanceIdAsync(new Dictionary<string, string>());
        /// <summary>
        /// The only context parameter declared is AppInstanceId. The value given for it is the enum
        /// default.
        /// </summary>
        protected override Dictionary<string, ServiceParamTypes> GetParamInfo() => new() { ["AppInstanceId"] = default };
        /// <summary>
        /// Reads the lowercase key, which the dictionary reaching here has to contain, or the
        /// indexer throws. An empty value yields no resource, and "x" yields "App/x".
        /// </summary>
        protected override ValueTask<string> GetRoleResourceWithContextAsync(Dictionary<string, string> context) => new(context["appinstanceid"] is { Length: > 0 } id ? "App/" + id : null);
        /// <summary>
        /// A value that isn't a Guid, including an empty one, means no connected app instance.
        /// </summary>
        protected override ValueTask<Guid?> GetConnectedAppInstanceIdWithContextAsync(Dictionary<string, string> context) => new(Guid.TryParse(context["appinstanceid"], out var id) ? id : null);
    }

    /// <summary>
    /// The permission store, role evaluation and authorization through the start against the
    /// stand-in server's seed (standin-security.json over the identities of standin-identities.json).
    /// </summary>
    [Collection(StartCollection.Name)]
    public class SecurityTests : IDisposable
    {
        /// <summary>
        /// TenantAdmins is a literal Guid, not one built by Role. Role(2) is not used.
        /// </summary>
        private static readonly Guid GlobalAdmins = Role(1), TenantAdmins = new("67daa6ca-168e-458f-96c8-4162b77fc99f"), Editors = Role(3), Readers = Role(4), Authors = Role(5), Visitors = Role(6), AppEditors = Role(7), AppReaders = Role(8), Scripted = Role(9);
        private static readonly Guid AppA = App('a'), AppB = App('b'), AppC = App('c'), AppD = App('d');
        private static readonly UserIdentity Ada = new(new Guid("a3c5e7f9-1b2d-4f6a-8c0e-000000000001")), Bo = new(new Guid("a3c5e7f9-1b2d-4f6a-8c0e-000000000002")), Cy = new(new Guid("a3c5e7f9-1b2d-4f6a-8c0e-000000000003"));
        private static readonly GroupIdentity Engineering = new(new Guid("b4d6f8a0-2c3e-4a5b-9d1f-000000000001")), Sales = new(new Guid("b4d6f8a0-2c3e-4a5b-9d1f-000000000003"));
        private static readonly AnonymousIdentity Visitor = new(new Guid("d6f8b0c2-4e5a-4c7d-9f3b-000000000001"));

        private static Guid Role(int n) => new($"f7a9c1d3-5e6f-4a8b-9c0d-00000000000{n}");
        /// <summary>
        /// The char fills the last hex digit, so 'a' gives ...00000000000a.
        /// </summary>
        private static Guid App(char c) => new($"9a8b7c6d-5e4f-4a3b-8c2d-00000000000{c}");

        private readonly StandInFixture fixture;
        private readonly List<ServiceProvider> providers = new();

        public SecurityTests(StandInFixture fixture)
        {
            this.fixture = fixture;
        }

        public void Dispose() => providers.ForEach(p => p.Dispose());

        /// <summary>
        /// A new scope of a start with the app evaluator, signed in with the token key when given,
        /// in the context of the app instance when given.
        /// </summary>
        private async Task<IServiceProvider> ScopeAsync(string tokenKey = null, Guid? appInstanceId = null, Action<IServiceCollection> hostServices = null, Action<IConfiguration> start = null)
        {
            // The evaluator is added before the caller's services, so a test can add to or
            // override it. A null start lets the fixture use its default configuration.
            providers.Add(await fixture.StartAsync(start, hostServices: services => { services.AddScoped<AppResourceEvaluator>(); hostServices?.Invoke(services); }));
            var scope = providers[^1].CreateScope().ServiceProvider;
            if (tokenKey != null)
                await scope.GetRequiredService<IUserContextHandler>().ApplyUserCredentialAsync(new CalraraToken { TokenKey = tokenKey });
            if (appInstanceId != null)
                scope.GetRequiredService<IDynamicScopedContextProvider>().SetParameter("AppInstanceId", appInstanceId.ToString());
            return scope;
        }

        /// <summary>
        /// An app binding carries the instance both in its resource string and as AppInstanceId.
        /// </summary>
        private static PermissionBinding AppBinding(Identity identity, Guid roleId, Guid appInstanceId) => new() { Identity = identity, RoleId = roleId, Resource = "App/" + appInstanceId, AppInstanceId = appInstanceId };

        [Fact]
        public async Task TheStoreReadsRolesAndBindingsOfIdentitiesGroupsAndDynamicGroups()
        {
            var store = (await ScopeAsync()).GetRequiredService<IPermissionStore>();

            var roles = await store.GetAllRolesAsync();

            // A second read returns the same collection object, so the roles are cached.
            Assert.Same(roles, await store.GetAllRolesAsync());
            // Guid.Empty matches no role and is skipped. The names come back as Editors then
            // Readers, not in the order requested.
            Assert.Equal(new[] { "Editors", "Readers" }, (await store.GetRolesByIdsAsync(Readers, Editors, Guid.Empty)).Select(r => r.Name));
            Assert.Equal(new[] { GlobalAdmins, TenantAdmins, Scripted }, (await store.GetIdentityBindingsAsync(Ada)).Select(b => b.RoleId));
            // Cy has no direct Editors binding, but Engineering, one of Cy's transitive groups,
            // holds it.
            Assert.Equal(Editors, Assert.Single(await store.GetIdentityGroupBindingsAsync(Cy)).RoleId);
            // Bo gets Readers through a dynamic group binding.
            Assert.Equal(Readers, Assert.Single(await store.GetIdentityDynamicGroupBindingsAsync(Bo)).RoleId);
            // Related bindings combine the group binding and the dynamic group binding.
            Assert.Equal(new[] { Editors, Readers }, (await store.GetIdentityRelatedBindingsAsync(Cy)).Select(b => b.RoleId));
            // AppB has an override binding for AppReaders, which takes away the rule grant tested
            // further down.
            Assert.Equal(AppReaders, Assert.Single(await store.GetOverridenRulesBindingsAsync(new[] { AppB })).RoleId);
            // The resource filters use lowercase "tenant" and "app/...", which still match the
            // stored bindings.
            Assert.Equal(new Identity[] { Engineering }, await store.GetAuthorizedIdentitiesAsync(new[] { Editors }, new[] { "tenant" }));
            Assert.Equal(new Identity[] { Bo }, await store.GetAuthorizedIdentitiesAsync(new[] { AppEditors, AppReaders }, new[] { "app/" + AppA, "app/" + AppB }));
        }

        [Fact]
        public async Task TheStoresChangesReachTheSessionsBindings()
        {
            var scope = await ScopeAsync();
            var store = scope.GetRequiredService<IPermissionStore>();
            var mapping = new PermissionInheritanceMappingInput { SourceIdentity = Cy, TargetIdentity = Sales, RoleIds = { AppEditors }, AppInstanceId = AppC };
            Assert.Empty(await store.GetIdentityGroupBindingsAsync(Bo, new[] { AppC }));

            // The binding of a role of another extension is left out.
            var added = await store.AddOrUpdatePermissionsForCurrentExtensionAsync(new PermissionBindingsUpdateInput { Bindings = { AppBinding(Cy, AppEditors, AppC), new() { Identity = Cy, RoleId = Editors, Resource = "Tenant" } } });
            // Only the AppEditors binding in AppC was kept, so every scope changed is an app
            // instance scope.
            Assert.Equal((true, false, AppC), (added.HasChanges, added.HaveNonAppInstanceScopes, Assert.Single(added.AppInstanceIds)));
            Assert.Equal(AppEditors, Assert.Single(await store.GetIdentityBindingsAsync(Cy, new[] { AppC })).RoleId);
            // The state change is visible to the next read from the same store.
            await store.UpdatePermissionStateAsync(new PermissionBindingStateUpdateInput { Identity = Cy, RoleIds = { AppEditors }, AppInstanceId = AppC, State = PermissionBindingState.Inherit });
            Assert.Equal(PermissionBindingState.Inherit, Assert.Single(await store.GetIdentityBindingsAsync(Cy, new[] { AppC })).State);

            // Sales becomes a related group with the mapping.
            await store.EnsureLatestCacheInSession(await scope.GetRequiredService<IPermissionStoreChangedHelper>().MapPermissionInheritanceAsync(mapping));
            // Bo now has a group binding in AppC through Sales, the mapping's target, as the
            // mapped Cy binding is inherited there.
            Assert.Equal(Sales, Assert.Single(await store.GetIdentityGroupBindingsAsync(Bo, new[] { AppC })).Identity);
            await scope.GetRequiredService<IPermissionStoreChangedHelper>().UnmapPermissionInheritanceAsync(mapping);
            // Unmapping alone leaves the session's cached binding in place.
            Assert.Single(await store.GetIdentityGroupBindingsAsync(Bo, new[] { AppC }));
            await store.EnsureLatestCacheInSession(false, AppC);
            // Refreshing the session for AppC makes the unmapping visible.
            Assert.Empty(await store.GetIdentityGroupBindingsAsync(Bo, new[] { AppC }));
        }

        [Fact]
        public async Task AChangeOnOneNodeReachesTheBindingsOfAnotherOnTheSameBus()
        {
            // The same bus and factory instances are captured by both starts, so the nodes share
            // one in-memory transport.
            var bus = new InMemoryMessageBus();
            var factory = new InMemoryMessageBusFactory();
            Action<IConfiguration> start = configuration => CalraraNetStandardConfiguration.Instance.AddCalraraFx(required => required
                .AddFxDefault(StandInHost.Default(configuration))
                .AddFxAuthentication(StandInHost.Authentication, StandInHost.SignIn)
                .AddFxServiceBus(b => b.AddMessageBus(_ => bus).AddMessageBusFactory(_ => factory).AddQueueBus<InMemoryQueueBus>()));
            var node1 = (await ScopeAsync(start: start)).GetRequiredService<IPermissionStore>();
            var node2 = (await ScopeAsync(start: start)).GetRequiredService<IPermissionStore>();
            // Node2 reads before the change, so the later read has to get past anything it already
            // cached.
            Assert.Empty(await node2.GetIdentityBindingsAsync(Cy, new[] { AppD }));

            await node1.AddOrUpdatePermissionsForCurrentExtensionAsync(new PermissionBindingsUpdateInput { Bindings = { AppBinding(Cy, AppReaders, AppD) } });

            // Nothing refreshes node2's session here, so the new binding has to arrive over the
            // bus.
            Assert.Equal(AppReaders, Assert.Single(await node2.GetIdentityBindingsAsync(Cy, new[] { AppD })).RoleId);
        }

        [Fact]
        public async Task IdentitiesAreAuthorizedThroughBindingsGroupsDynamicGroupsAndParentRoles()
        {
            var authorization = (await ScopeAsync("ada-token-key", AppA)).GetRequiredService<ICalraraAuthorizationService>();

            // Only held roles appear in the result. Authors is asked for but not held by Ada.
            var held = await authorization.GetAuthorizedRolesAsync(new[] { GlobalAdmins, AppEditors, Visitors, Authors });

            Assert.True(await authorization.AuthorizeAsync(GlobalAdmins));
            Assert.True(await authorization.AuthorizeAsync(Cy, Editors));
            Assert.True(await authorization.AuthorizeAsync(Bo, Readers));
            // Bo holds neither Editors nor TenantAdmins.
            Assert.False(await authorization.AuthorizeAsync(Bo, Editors, TenantAdmins));
            Assert.True(await authorization.AuthorizeAsync(Visitor, Visitors));
            // The visitor holds Visitors through its own identity. The default anonymous identity
            // does not.
            Assert.False(await authorization.AuthorizeAsync(Constants.Security.Identity.DefaultAnonymousIdentity, Visitors));
            Assert.Equal(new[] { GlobalAdmins, AppEditors, Visitors }, held.Keys);
            // AppEditors is held in the scope's app instance through its parent role, which is
            // held at the tenant resource.
            Assert.Equal(("app/" + AppA, AppA, "Tenant"), (held[AppEditors].Resource, held[AppEditors].AppInstanceId, held[AppEditors].ParentRoleResult.Resource));
            // The extension's roles are AppEditors, AppReaders and Scripted, in that order.
            Assert.Equal(new[] { AppEditors, AppReaders, Scripted }, await authorization.GetAllExtensionRoleIds());
        }

        [Fact]
        public async Task ARuleGrantsItsRoleUnlessOverriddenForTheResource()
        {
            var authorization = (await ScopeAsync("ada-token-key", AppA)).GetRequiredService<ICalraraAuthorizationService>();
            var inB = (await ScopeAsync("ada-token-key", AppB)).GetRequiredService<ICalraraAuthorizationService>();

            // In AppA a rule grants AppReaders. In AppB the override binding shown earlier removes
            // it, while AppEditors stays held.
            Assert.True(await authorization.AuthorizeAsync(Readers));
            Assert.True(await authorization.AuthorizeAsync(AppReaders));
            Assert.True(await inB.AuthorizeAsync(AppEditors));
            Assert.False(await inB.AuthorizeAsync(AppReaders));
        }

        [Fact]
        public async Task ThePermissionsOfEditableRolesAreChangedByTheCurrentIdentity()
        {
            var ada = await ScopeAsync("ada-token-key");
            // One setting makes Bo the only Authors identity. The other leaves TenantAdmins with
            // no identities at all.
            var authorsAreBo = new RolePermissionSettingWithContextParam { PermissionSettings = { new() { RoleId = Authors, Identities = { Bo } } } };
            var noTenantAdmins = new RolePermissionSettingWithContextParam { PermissionSettings = { new() { RoleId = TenantAdmins } } };

            // InitUpdateAsync checks whether the current identity may edit the roles. UpdateAsync
            // applies the changes, and the session refresh lets Ada's later authorization see
            // them.
            var edit = await ada.GetRequiredService<IPermissionStoreChangedHelperForCurrentIdentity>().InitUpdateAsync(authorsAreBo);
            var changed = await edit.UpdateAsync();
            await ada.GetRequiredService<IPermissionStore>().EnsureLatestCacheInSession(changed);
            // For Bo, who cannot edit Authors, InitUpdateAsync returns a result with IsAuthorized
            // false instead of throwing.
            var byBo = await (await ScopeAsync("bo-token-key")).GetRequiredService<IPermissionStoreChangedHelperForCurrentIdentity>().InitUpdateAsync(authorsAreBo);

            Assert.True(edit.IsAuthorized);
            Assert.Equal((true, true), (changed.HasChanges, changed.HaveNonAppInstanceScopes));
            Assert.True(await ada.GetRequiredService<ICalraraAuthorizationService>().AuthorizeAsync(Bo, Authors));
            Assert.False(byBo.IsAuthorized);
            // Leaving TenantAdmins empty is refused at InitUpdateAsync with an exception.
            var refused = await Assert.ThrowsAsync<Exception>(async () => await ada.GetRequiredService<IPermissionStoreChangedHelperForCurrentIdentity>().InitUpdateAsync(noTenantAdmins));
            Assert.Equal("Cannot remove all tenant administrators", refused.Message);
        }

        /// <summary>
        /// Records the context hash it was given and reports every requested role as held, with the
        /// resource "scripted".
        /// </summary>
        private class ScriptResolver : IUnevaluableRolesResolver
        {
            public string ContextParamsHash { get; private set; }

            public ValueTask<(bool hasEvaluationSucceeded, Dictionary<Guid, RoleEvaluationResult> RoleResult)> ResolveAsync(IList<CalraraRole> requiredRoles, string contextParamsHash, bool removeCache = false)
            {
                ContextParamsHash = contextParamsHash;
                return ValueTask.FromResult((true, requiredRoles.ToDictionary(r => r.Id, r => new RoleEvaluationResult { RoleId = r.Id, Resource = "scripted" })));
            }
        }

        [Fact]
        public async Task RolesThatCantBeEvaluatedHereGoToTheHostsResolverOrAreNotHeld()
        {
            var resolver = new ScriptResolver();
            var withResolver = await ScopeAsync(appInstanceId: AppA, hostServices: services => services.AddSingleton<IUnevaluableRolesResolver>(resolver));

            // Without a resolver registered, Scripted is not held even for Ada.
            Assert.False(await (await ScopeAsync()).GetRequiredService<ICalraraAuthorizationService>().AuthorizeAsync(Ada, Scripted));
            Assert.True(await withResolver.GetRequiredService<ICalraraAuthorizationService>().AuthorizeAsync(Ada, Scripted));
            // The hash passed to the resolver is the MD5 of the scope's context parameters, here
            // only AppInstanceId.
            Assert.Equal(CommonUtils.CreateMd5Hash(new Dictionary<string, string> { ["AppInstanceId"] = AppA.ToString() }), resolver.ContextParamsHash);
        }

        private class GraphResources : IAzureAdResourceProvider
        {
            public string Id => "graph";
            public IEnumerable<string> PrimaryResources => new[] { "https://graph.microsoft.com" };
        }

        [Fact]
        public async Task RolesEvaluateToTheirResourcesWithTheExtensionsEvaluator()
        {
            var scope = await ScopeAsync(appInstanceId: AppA, hostServices: services => services.AddSingleton<IAzureAdResourceProvider, GraphResources>());
            var roles = (await scope.GetRequiredService<IPermissionStore>().GetAllRolesAsync()).ToDictionary(r => r.Id);
            var resolver = scope.GetRequiredService<IRoleResourceResolver>();
            var evaluators = scope.GetRequiredService<IRoleEvaluatorResolver>();

            // A context dictionary given to GetResourceInfoAsync takes the place of the scope's
            // AppInstanceId, so AppEditors resolves to AppB.
            var admins = await resolver.GetResourceInfoAsync(roles[TenantAdmins], roles);
            var inB = await resolver.GetResourceInfoAsync(roles[AppEditors], roles, new() { ["appInstanceId"] = AppB.ToString() });

            Assert.Equal("Global", (await resolver.GetResourceInfoAsync(roles[GlobalAdmins], roles)).Resource);
            Assert.Equal("Tenant", admins.Resource);
            // TenantAdmins may edit Editors, Readers and Authors, each of which is resolved as
            // well.
            Assert.Equal(new[] { Editors, Readers, Authors }, admins.EditableRolesResult.Keys);
            // Readers has a single rule role, Editors.
            Assert.Equal(Editors, Assert.Single((await resolver.GetResourceInfoAsync(roles[Readers], roles)).SecurityRulesRoleResult).Key);
            Assert.Equal("app/" + AppA, (await resolver.GetResourceInfoAsync(roles[AppEditors], roles)).Resource);
            Assert.Equal(("app/" + AppB, AppB), (inB.Resource, inB.AppInstanceId));

            // Two roles naming each other as parent, rule and editable role end at the second visit.
            var a = new CalraraRole { Id = Guid.NewGuid(), RoleType = CalraraRoleType.Tenant };
            var b = new CalraraRole { Id = Guid.NewGuid(), RoleType = CalraraRoleType.Tenant, ParentRole = a.Id, Rules = { new() { RoleId = a.Id } }, EditableRoles = { a.Id } };
            (a.ParentRole, a.Rules, a.EditableRoles) = (b.Id, new() { new() { RoleId = b.Id } }, new() { b.Id });
            var fromA = await resolver.GetResourceInfoAsync(a, new[] { a, b }.ToDictionary(r => r.Id));
            // Following the links stops at the second visit to a role, so every nested result ends
            // empty or null instead of recursing.
            Assert.Null(fromA.ParentRoleResult.ParentRoleResult);
            Assert.Empty(fromA.SecurityRulesRoleResult[b.Id].SecurityRulesRoleResult);
            Assert.Empty(fromA.EditableRolesResult[b.Id].EditableRolesResult);
            // Evaluators are looked up by the full type name of the evaluator.
            Assert.IsType<AppResourceEvaluator>(evaluators.GetEvaluator<IRoleResourceEvaluator>(typeof(AppResourceEvaluator).FullName));
            // Scripted's evaluator type can't be produced here, and TryGetEvaluator gives null. It
            // is the same role that only the host's resolver could grant above.
            Assert.Null(evaluators.TryGetEvaluator<IRoleResourceEvaluator>(roles[Scripted].ResourceEvaluatorType));
            // With no id the registered provider's primary resources are returned. An id no
            // provider has gives an empty result rather than an error.
            Assert.Equal(new[] { "https://graph.microsoft.com" }, scope.GetRequiredService<IAzureAdResources>().GetPrimaryResources());
            Assert.Empty(scope.GetRequiredService<IAzureAdResources>().GetPrimaryResources("other"));
        }
    }
}
