using Calrara.Fx.Models.Security;
using Calrara.Fx.Utilities;

namespace Calrara.Fx.Security;

/// <summary>
/// Hands the roles that can't be evaluated here to the host's <see cref="IUnevaluableRolesResolver"/>,
/// with the hash of the context params; without one the evaluation fails and grants nothing.
/// </summary>
internal class PermissionResourceStoreHelper : IPermissionResourceStoreHelper
{
    public PermissionResourceStoreHelper(IPermissionStore permissionStore, IUnevaluableRolesResolver unevaluableRolesResolver = null)
    {
        PermissionStore = permissionStore;
        UnevaluableRolesResolver = unevaluableRolesResolver;
    }

    private IPermissionStore PermissionStore { get; }
    private IUnevaluableRolesResolver UnevaluableRolesResolver { get; }

    public async ValueTask<(bool hasEvaluationSucceeded, Dictionary<Guid, RoleEvaluationResult> RoleResult)> GetUnevaluableRolesResultAsync(List<Guid> roleIds, Guid serviceId, Dictionary<string, string> contextParams)
    {
        if (UnevaluableRolesResolver == null)
            return (false, new Dictionary<Guid, RoleEvaluationResult>());

        var roles = await PermissionStore.GetRolesByIdsAsync(roleIds.ToArray());
        return await UnevaluableRolesResolver.ResolveAsync(roles, CommonUtils.CreateMd5Hash(contextParams));
    }
}
