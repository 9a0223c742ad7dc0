using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Represents a service for handling calrara role authorization.
    /// </summary>
    public interface ICalraraAuthorizationService
    {
        /// <summary>
        /// Authorize current session identity with specified roles.
        /// </summary>
        /// <param name="requiredRoles"></param>
        /// <returns>Return if current session identity is authorize regarding to input roles check</returns>
        ValueTask<bool> AuthorizeAsync(params Guid[] requiredRoles);

        /// <summary>
        /// Authorize current session identity with specified roles and identity.<br/>
        /// </summary>
        /// <param name="identity">identity to check against tenant services</param>
        /// <param name="requiredRoles">Roles to check against services</param>
        /// <returns>Return if current session identity is authorize regarding to input roles check</returns>
        ValueTask<bool> AuthorizeAsync(Identity identity, params Guid[] requiredRoles);

        /// <summary>
        /// Get all how an identity is authorized with input requested roles<br/>
        /// The output includes information about is the role evaluation return range of value (python evaluator returns absolute - core evaluator returns limited) and the list of resources, if resouces has been found
        /// </summary>
        /// <param name="requiredRoles">If requested roles aren't null, the result will only include authorization infomration with given role but if is null the output will include all the roles and their evaluation result</param>
        /// <returns></returns>
        ValueTask<Dictionary<System.Guid, RoleEvaluationResult>> GetAuthorizedRolesAsync(Guid[] requiredRoles = null);


        /// <summary>
        /// Check permission for current identity to change or add permission for current extension.
        /// </summary>
        /// <param name="requiredRoles"></param>
        /// <returns></returns>
        ValueTask<(IList<Guid> AuthorizedRoleIds, Dictionary<Guid, RoleEvaluationResult> RoleResourceDict)> CheckAuthorizationToAddOrUpdateRolesAsync(params Guid[] requiredRoles);

        /// <summary>
        /// get permission bindings map to identity; regarding to caller given app instanceIds
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="appInstanceIds"></param>
        /// <param name="requiredRoles"></param>
        /// <returns></returns>
        ValueTask<IList<PermissionBinding>> GetIdentityRelatedBindingsByAppInstanceIdsAsync(Identity identity, IEnumerable<System.Guid> appInstanceIds, IEnumerable<System.Guid> requiredRoles = null);

        /// <summary>
        /// Get overriden permission rules.
        /// </summary>
        /// <param name="appInstanceIds"></param>
        /// <returns></returns>
        ValueTask<IList<PermissionBinding>> GetOverridenRulesBindingsAsync(IEnumerable<Guid> appInstanceIds = null);

        /// <summary>
        /// Get extension role Ids.
        /// </summary>
        /// <returns></returns>
        ValueTask<IList<Guid>> GetAllExtensionRoleIds();
    }
}
