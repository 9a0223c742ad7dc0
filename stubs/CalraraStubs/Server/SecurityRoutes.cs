// Stand-in routes of the platform's permission store (api/security): roles and permission bindings
// seeded from standin-security.json (bound to the users, groups and dynamic groups of the identity
// seed), kept in memory. Every change answers which scopes it changed.
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Utilities;
using Newtonsoft.Json;
using Overriden = Calrara.Fx.Constants.Security.Identity;

namespace CalraraStubs.Server;

public static class SecurityRoutes
{
    private static readonly Guid TenantAdministrators = new("67daa6ca-168e-458f-96c8-4162b77fc99f");

    public static void Map(WebApplication app)
    {
        var store = StandInSecurity.Load();
        var clients = app.Services.GetRequiredService<StandInData>().Clients;
        const string Route = "api/security/";

        app.MapGet(Route + "roles", () => StandInServer.Ok(store.Roles));

        app.MapPost(Route + "query/bindings", async (HttpRequest request) =>
        {
            var query = await StandInServer.BodyAsync<PermissionBindingsQueryInput>(request);
            return store.Read(bindings => bindings.Where(b => (query.RoleIds == null || query.RoleIds.Contains(b.RoleId))
                && (query.Resources == null || query.Resources.Contains(b.Resource, StringComparer.OrdinalIgnoreCase))
                && (query.Scope == null || (b.AppInstanceId is { } id ? query.Scope.AppInstanceIds.Contains(id) : query.Scope.IncludeNonAppInstanceScope))).ToList());
        });

        // The overridden-rules identity is no real group.
        app.MapGet(Route + "permissions/groupidentities", () =>
            store.Read(bindings => bindings.Select(b => b.Identity).OfType<GroupIdentity>().Where(g => g != Overriden.OverridenRulesBindingIdentity).Distinct().ToList()));

        // Only the bindings of the calling client's extension's roles are taken.
        app.MapPost(Route + "permissions", async (HttpRequest request) =>
        {
            var input = await StandInServer.BodyAsync<PermissionBindingsUpdateInput>(request);
            var extensionId = clients.FirstOrDefault(c => c.ClientId.ToString() == request.Headers["ClientId"])?.ExtensionId;
            var taken = input.Bindings.Where(b => store.Roles.Any(r => r.Id == b.RoleId && r.ExtensionId != null && r.ExtensionId == extensionId));
            return store.Change(bindings => taken.Where(b =>
            {
                var existing = bindings.FirstOrDefault(x => x.Identity == b.Identity && x.RoleId == b.RoleId && x.AppInstanceId == b.AppInstanceId && string.Equals(x.Resource, b.Resource, StringComparison.OrdinalIgnoreCase));
                if (existing == null)
                    bindings.Add(b);
                else if (existing.State == b.State)
                    return false;
                else
                    existing.State = b.State;
                return true;
            }).ToList());
        });

        // Each role's bindings of no app instance become those of the given identities; the
        // stand-in knows the resources of global and tenant roles only.
        app.MapPost(Route + "roles/permissionsettings", async (HttpContext context) =>
        {
            var settings = (await StandInServer.BodyAsync<RolePermissionSettingWithContextParam>(context.Request)).PermissionSettings;
            var roles = settings.Select(s => store.Roles.FirstOrDefault(r => r.Id == s.RoleId)).ToList();
            if (StandInServer.CurrentUser(context) == null)
                return Error("The request has no current user");
            if (roles.Any(r => r?.RoleType is not (CalraraRoleType.Global or CalraraRoleType.Tenant)))
                return Error("Only global and tenant roles can be set here");
            if (settings.Any(s => s.RoleId == TenantAdministrators && s.Identities.Count == 0))
                return Error("Cannot remove all tenant administrators");

            return store.Change(bindings => settings.Zip(roles).SelectMany(x =>
            {
                var resource = x.Second.RoleType == CalraraRoleType.Global ? SecurityUtils.GetCalraraGlobalRoleResource() : SecurityUtils.GetCalraraTenantRoleResource();
                var current = bindings.Where(b => b.RoleId == x.Second.Id && b.AppInstanceId == null && b.Resource == resource).ToList();
                var removed = current.Where(b => !x.First.Identities.Contains(b.Identity)).ToList();
                var added = x.First.Identities.Distinct().Where(i => current.All(b => b.Identity != i)).Select(i => new PermissionBinding { Identity = i, RoleId = x.Second.Id, Resource = resource }).ToList();
                bindings.RemoveAll(removed.Contains);
                bindings.AddRange(added);
                return removed.Concat(added);
            }).ToList());
        });

        app.MapPost(Route + "permissionstate", async (HttpRequest request) =>
        {
            var input = await StandInServer.BodyAsync<PermissionBindingStateUpdateInput>(request);
            return store.Change(bindings => bindings.Where(b => b.Identity == input.Identity && input.RoleIds.Contains(b.RoleId) && b.AppInstanceId == input.AppInstanceId && b.State != input.State)
                .Select(b => { b.State = input.State; return b; }).ToList());
        });

        // The target gets the source's bindings of the roles in the scope, as inherited ones.
        app.MapPost(Route + "permissions/mapinheritance", async (HttpRequest request) =>
        {
            var input = await StandInServer.BodyAsync<PermissionInheritanceMappingInput>(request);
            return store.Change(bindings =>
            {
                var added = Mapped(bindings, input, input.SourceIdentity)
                    .Where(s => !Mapped(bindings, input, input.TargetIdentity).Any(t => t.RoleId == s.RoleId && t.Resource == s.Resource))
                    .Select(s => new PermissionBinding { Identity = input.TargetIdentity, RoleId = s.RoleId, Resource = s.Resource, AppInstanceId = s.AppInstanceId, State = PermissionBindingState.Inherit }).ToList();
                bindings.AddRange(added);
                return added;
            });
        });

        app.MapPost(Route + "permissions/unmapinheritance", async (HttpRequest request) =>
        {
            var input = await StandInServer.BodyAsync<PermissionInheritanceMappingInput>(request);
            return store.Change(bindings =>
            {
                var removed = Mapped(bindings, input, input.TargetIdentity).Where(b => b.State == PermissionBindingState.Inherit).ToList();
                bindings.RemoveAll(removed.Contains);
                return removed;
            });
        });
    }

    private static IEnumerable<PermissionBinding> Mapped(List<PermissionBinding> bindings, PermissionInheritanceMappingInput input, Identity identity) =>
        bindings.Where(b => b.Identity == identity && input.RoleIds.Contains(b.RoleId) && b.AppInstanceId == input.AppInstanceId).ToList();

    private static IResult Error(string message) => StandInServer.Json(ApiUtils.CreateErrorResponse(message, ApiResponseCodes.ServerError));

    /// <summary>The seed's roles and the bindings, changed under a lock.</summary>
    private class StandInSecurity
    {
        public const string DataFile = "standin-security.json";

        public List<CalraraRole> Roles { get; set; } = new();
        public List<PermissionBinding> Bindings { get; set; } = new();

        public static StandInSecurity Load() => JsonConvert.DeserializeObject<StandInSecurity>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, DataFile)));

        public IResult Read<T>(Func<List<PermissionBinding>, T> read)
        {
            lock (Bindings)
                return StandInServer.Ok(read(Bindings));
        }

        /// <summary>Runs the change, which answers the bindings it added, removed or changed, and answers the scopes of those.</summary>
        public IResult Change(Func<List<PermissionBinding>, List<PermissionBinding>> change)
        {
            List<PermissionBinding> changed;
            lock (Bindings)
                changed = change(Bindings);
            return StandInServer.Ok(new PermissionBindingsChangeInfo
            {
                HasChanges = changed.Count > 0,
                HaveNonAppInstanceScopes = changed.Any(b => b.AppInstanceId == null),
                AppInstanceIds = changed.Where(b => b.AppInstanceId != null).Select(b => b.AppInstanceId.Value).Distinct().ToList()
            });
        }
    }
}
