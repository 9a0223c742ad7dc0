using Calrara.Fx.Contexts;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Tenant;

namespace Calrara.Fx.Security;

/// <summary>
/// Authorizes identities against roles. Each role is evaluated to its resource through the
/// permission resource store; an identity holds it when one of its direct, group or dynamic group
/// bindings has that role on that resource (case ignored), when it holds the parent role, or, unless
/// the overridden-rules identity is bound to the role on that resource, a role of its rules.
/// A role that can't be evaluated is not held.
/// </summary>
internal class CalraraAuthorizationService : ICalraraAuthorizationService
{
    public CalraraAuthorizationService(ICalraraContext calraraContext, IPermissionStore permissionStore, IPermissionResourceStore permissionResourceStore, ICalraraExtensions calraraExtensions)
    {
        CalraraContext = calraraContext;
        PermissionStore = permissionStore;
        PermissionResourceStore = permissionResourceStore;
        CalraraExtensions = calraraExtensions;
    }

    private ICalraraContext CalraraContext { get; }
    private IPermissionStore PermissionStore { get; }
    private IPermissionResourceStore PermissionResourceStore { get; }
    private ICalraraExtensions CalraraExtensions { get; }

    public ValueTask<bool> AuthorizeAsync(params Guid[] requiredRoles) => AuthorizeAsync(CalraraContext.Identity, requiredRoles);

    /// <summary>
    /// True when the identity holds any of the roles.
    /// </summary>
    public async ValueTask<bool> AuthorizeAsync(Identity identity, params Guid[] requiredRoles)
    {
        return (await GetAuthorizedRolesAsync(identity, requiredRoles)).Count > 0;
    }

    public ValueTask<Dictionary<Guid, RoleEvaluationResult>> GetAuthorizedRolesAsync(Guid[] requiredRoles = null) => GetAuthorizedRolesAsync(CalraraContext.Identity, requiredRoles);

    /// <summary>
    /// The requested roles that the editable roles of the current identity's roles hold.
    /// </summary>
    public async ValueTask<(IList<Guid> AuthorizedRoleIds, Dictionary<Guid, RoleEvaluationResult> RoleResourceDict)> CheckAuthorizationToAddOrUpdateRolesAsync(params Guid[] requiredRoles)
    {
        var editable = new Dictionary<Guid, RoleEvaluationResult>();
        foreach (var (roleId, result) in (await GetAuthorizedRolesAsync()).Values.SelectMany(r => r.EditableRolesResult ?? new()))
            editable.TryAdd(roleId, result);

        var authorized = requiredRoles.Distinct().Where(editable.ContainsKey).ToList();
        return (authorized, authorized.ToDictionary(id => id, id => editable[id]));
    }

    public ValueTask<IList<PermissionBinding>> GetIdentityRelatedBindingsByAppInstanceIdsAsync(Identity identity, IEnumerable<Guid> appInstanceIds, IEnumerable<Guid> requiredRoles = null)
        => PermissionStore.GetIdentityRelatedBindingsAsync(identity, appInstanceIds, requiredRoles?.ToList());

    public ValueTask<IList<PermissionBinding>> GetOverridenRulesBindingsAsync(IEnumerable<Guid> appInstanceIds = null) => PermissionStore.GetOverridenRulesBindingsAsync(appInstanceIds);

    public async ValueTask<IList<Guid>> GetAllExtensionRoleIds()
    {
        return (await PermissionStore.GetAllRolesAsync()).Where(r => r.ExtensionId == CalraraExtensions.Current.ExtensionId).Select(r => r.Id).ToList();
    }

    /// <summary>
    /// The requested roles (all when null) that the identity holds, with their evaluation results.
    /// </summary>
    private async ValueTask<Dictionary<Guid, RoleEvaluationResult>> GetAuthorizedRolesAsync(Identity identity, Guid[] requiredRoles)
    {
        var rolesCache = await PermissionStore.GetAllRolesCacheAsync();
        var allRoles = rolesCache.Value.ToDictionary(r => r.Id);
        var roles = requiredRoles == null ? allRoles.Values.ToList() : requiredRoles.Distinct().Where(allRoles.ContainsKey).Select(id => allRoles[id]).ToList();
        var (_, evaluated) = await PermissionResourceStore.ResolveAsync(identity, roles, allRoles, rolesCache);

        var results = evaluated.Values.SelectMany(Tree).ToList();
        var appInstanceIds = results.Where(r => r.AppInstanceId != null).Select(r => r.AppInstanceId.Value).Distinct().ToList();
        var relatedRoleIds = results.Select(r => r.RoleId).Distinct().ToList();
        var bindings = await PermissionStore.GetIdentityRelatedBindingsAsync(identity, appInstanceIds, relatedRoleIds);
        var overriden = await PermissionStore.GetOverridenRulesBindingsAsync(appInstanceIds, relatedRoleIds);

        bool bound(IEnumerable<PermissionBinding> candidates, RoleEvaluationResult result) =>
            candidates.Any(b => b.RoleId == result.RoleId && string.Equals(b.Resource, result.Resource, StringComparison.OrdinalIgnoreCase));
        bool held(RoleEvaluationResult result) =>
            bound(bindings, result)
            || (result.ParentRoleResult != null && held(result.ParentRoleResult))
            || (!bound(overriden, result) && (result.SecurityRulesRoleResult ?? new()).Values.Any(held));

        return evaluated.Where(x => held(x.Value)).ToDictionary(x => x.Key, x => x.Value);
    }

    /// <summary>
    /// The result with those of its parent and rule roles, all the way down.
    /// </summary>
    private static IEnumerable<RoleEvaluationResult> Tree(RoleEvaluationResult result)
    {
        var rules = (result.SecurityRulesRoleResult ?? new()).Values;
        return rules.Prepend(result.ParentRoleResult).Where(r => r != null).SelectMany(Tree).Prepend(result);
    }
}
