using Calrara.Fx.Caching;
using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Utilities;

namespace Calrara.Fx.Security;

/// <summary>
/// Evaluates roles to their resources in the context params of the scope: global, tenant and
/// custom roles with a registered evaluator here through <see cref="IRoleResourceResolver"/>, the
/// others through <see cref="IPermissionResourceStoreHelper"/>, per owning extension. A successful
/// evaluation is cached per identity, roles and context params until the role definitions change.
/// </summary>
internal class PermissionResourceStore : IPermissionResourceStore
{
    public PermissionResourceStore(IRoleResourceResolver roleResourceResolver, IRoleEvaluatorResolver roleEvaluatorResolver, IPermissionResourceStoreHelper storeHelper, IScopedContextResolver scopedContextResolver, ICalraraMemoryDependencyCache cache)
    {
        RoleResourceResolver = roleResourceResolver;
        RoleEvaluatorResolver = roleEvaluatorResolver;
        StoreHelper = storeHelper;
        ScopedContextResolver = scopedContextResolver;
        CacheHelper = cache.AddKeyHelper(this, '_');
    }

    private IRoleResourceResolver RoleResourceResolver { get; }
    private IRoleEvaluatorResolver RoleEvaluatorResolver { get; }
    private IPermissionResourceStoreHelper StoreHelper { get; }
    private IScopedContextResolver ScopedContextResolver { get; }
    private ICalraraCacheWithKeyHelper<ICalraraMemoryDependencyCache> CacheHelper { get; }

    public async ValueTask<(bool EvaluationSucceeded, Dictionary<Guid, RoleEvaluationResult> RoleResource)> ResolveAsync(Identity identity, IList<CalraraRole> requiredRoles, Dictionary<Guid, CalraraRole> allRoles, ICacheDependency roleDefinitionDependency, bool refreshCache = false)
    {
        var contextParams = new Dictionary<string, string>(ScopedContextResolver.Parameters);
        var key = CacheHelper.CreateKey(identity.ToString(), CommonUtils.CreateMd5Hash(requiredRoles.Select(r => r.Id).Order()), CommonUtils.CreateMd5Hash(contextParams));
        if (refreshCache)
            CacheHelper.Instance.Remove(key);

        var succeeded = true;
        var result = await CacheHelper.Instance.GetOrSetDependencyCacheAsync(key, async entry =>
        {
            var (evaluableRoles, unevaluableRoles) = SplitWithEvaluableRoles(requiredRoles);
            var roleResource = new Dictionary<Guid, RoleEvaluationResult>();
            foreach (var role in evaluableRoles)
            {
                if (await RoleResourceResolver.GetResourceInfoAsync(role, allRoles, contextParams) is { } evaluated)
                    roleResource[role.Id] = evaluated;
            }
            foreach (var extensionRoles in unevaluableRoles.GroupBy(r => r.ExtensionId ?? Guid.Empty))
            {
                var (hasEvaluationSucceeded, roleResult) = await StoreHelper.GetUnevaluableRolesResultAsync(extensionRoles.Select(r => r.Id).ToList(), extensionRoles.Key, contextParams);
                succeeded &= hasEvaluationSucceeded;
                foreach (var (roleId, evaluated) in roleResult ?? new())
                    roleResource[roleId] = evaluated;
            }
            // A failed evaluation is tried again next time.
            entry.Ignore = !succeeded;
            entry.Dependencies.Add(roleDefinitionDependency);
            return roleResource;
        });
        return (succeeded, result.Value);
    }

    /// <summary>
    /// Global and tenant roles, and custom roles whose evaluator is registered, are evaluable here.
    /// </summary>
    public (IList<CalraraRole> EvaluableRoles, IList<CalraraRole> UnevaluableRoles) SplitWithEvaluableRoles(IList<CalraraRole> roles)
    {
        var evaluable = roles.ToLookup(r => r.RoleType != CalraraRoleType.Custom || RoleEvaluatorResolver.TryGetEvaluator<IRoleResourceEvaluator>(r.ResourceEvaluatorType) != null);
        return (evaluable[true].ToList(), evaluable[false].ToList());
    }
}
