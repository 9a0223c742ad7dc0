using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Caching;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Represents permission resource reader service
    /// </summary>
    public interface IPermissionResourceStore
    {

        /// <summary>
        /// Get resource and also permission(e.g. has read access) for identity
        /// </summary>
        /// <param name="identity">read permission evaluation regarding this identity</param>
        /// <param name="requiredRoles">read permission evaluation for these roles</param>
        /// <param name="roleDefinitionDependency">all roles definition that has been defined in calrara platform master services</param>
        /// <param name="refreshCache">don't use cache</param>
        /// <returns>Identity has permission to roles and also resources that are readable</returns>
        ValueTask<(bool EvaluationSucceeded, Dictionary<System.Guid, RoleEvaluationResult> RoleResource)> ResolveAsync(Identity identity, IList<CalraraRole> requiredRoles, Dictionary<System.Guid, CalraraRole> allRoles, ICacheDependency roleDefinitionDependency, bool refreshCache = false);

        /// <summary>
        /// Split roles into evaluable roles and unevaluable roles
        /// </summary>
        /// <param name="roles"></param>
        /// <returns></returns>
        (IList<CalraraRole> EvaluableRoles, IList<CalraraRole> UnevaluableRoles) SplitWithEvaluableRoles(IList<CalraraRole> roles);
    }
}
