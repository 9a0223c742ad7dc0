using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.Security;

namespace Calrara.Fx.Security
{

    /// <summary>
    /// Provides status and method to process cliend permission setting update for current identity. 
    /// </summary>
    public interface IPermissionChangedContext
    {
        /// <summary>
        /// Specifies current identity is authorized to access related roles and also update permission.
        /// </summary>
        bool IsAuthorized { get; }

        /// <summary>
        /// Get related roleIds of given permission setting with context param.
        /// </summary>
        IEnumerable<Guid> RelatedRoleIds { get; }

        /// <summary>
        /// Get given permission setting update with related app definition instance.
        /// </summary>
        RolePermissionSettingWithContextParam PermissionSettingsWithContext { get; }

        /// <summary>
        /// Update permission with context param.
        /// </summary>
        /// <returns></returns>
        ValueTask<PermissionBindingsChangeInfo> UpdateAsync();
    }
}
