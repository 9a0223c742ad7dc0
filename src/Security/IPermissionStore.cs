using Calrara.Fx.Caching;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Represents extension specific permission/role store handler service which helps Calrara to handle 
    /// Extension owner can change permission bindings on the identity
    /// </summary>
    /// <remarks>
    /// To make effect on change done by the owner extension, Calrara will use the extension instance load balancer<br/>
    /// Later on aggregator will receive the change on each instance and store the given changes in database.<br/>
    /// After the changes is done successfully, permission binding cache will be updated on each instance (to avoid getting permission binding each time from database)
    /// </remarks>
    public interface IPermissionStore
    {
        /// <summary>
        /// Get all roles
        /// </summary>
        /// <returns></returns>
        ValueTask<IList<CalraraRole>> GetAllRolesAsync();

        /// <summary>
        /// Get roles regarding to input role id
        /// </summary>
        /// <param name="roleIds"></param>
        /// <returns></returns>
        ValueTask<IList<CalraraRole>> GetRolesByIdsAsync(params Guid[] roleIds);

        /// <summary>
        /// Get all roles and the cache dependency<br/>
        /// When the cache dependecy got changed, it's no need to use the CalraraRole list from database<br/>
        /// </summary>
        /// <returns></returns>
        ValueTask<ICacheDependencyResult<IList<CalraraRole>>> GetAllRolesCacheAsync();

        /// <summary>
        /// Get identity bindings with own given paramters<br/>
        /// </summary>
        /// <param name="identity">Get permission bindings mapped to this identity</param>
        /// <param name="appInstanceIds">AppId Instances which will filter the bindings based on the appInstanceIds, if appInstanceIds is null; will get the bindings which are not specific apId instance scoped (tenant scope binding only)</param>
        /// <param name="relatedRoleIds">Get only binding of this roles</param>
        /// <returns></returns>
        ValueTask<IList<PermissionBinding>> GetIdentityBindingsAsync(Identity identity, IEnumerable<Guid> appInstanceIds = null, List<Guid> relatedRoleIds = null);

        /// <summary>
        /// Get all bindings related to groups of the caller identity<br/>
        /// Note:<br/>
        /// - The groups of the identity is prefetch by permission store if the prefetch is enabled on the identity instance in runtime
        /// </summary>
        /// <param name="identity">Get bindings related to groups of this identity </param>
        /// <param name="appInstanceIds">Filter permission by app Id instance</param>
        /// <param name="relatedRoleIds">role ids to filter result</param>
        /// <returns></returns>
        ValueTask<IList<PermissionBinding>> GetIdentityGroupBindingsAsync(Identity identity, IEnumerable<Guid> appInstanceIds = null, List<Guid> relatedRoleIds = null);

        /// <summary>
        /// Get all bindings of dynamic group based on the membership type <br/>
        /// Note:<br/>
        /// - The groups of the identity is prefetch by permission store if the prefetch is enabled on the identity instance in runtime
        /// </summary>
        /// <param name="identity">Get bindings related to dynamic group of this identity </param>
        /// <param name="appInstanceIds">Filter permission by app Id instance</param>
        /// <param name="relatedRoleIds">role ids to filter result</param>
        /// <returns></returns>
        ValueTask<IList<PermissionBinding>> GetIdentityDynamicGroupBindingsAsync(Identity identity, IEnumerable<Guid> appInstanceIds = null, List<Guid> relatedRoleIds = null);

        /// <summary>
        /// Get all bindings instance wise of override rules
        /// </summary>
        /// <param name="appInstanceIds"></param>
        /// <param name="relatedRoleIds"></param>
        /// <returns></returns>
        ValueTask<IList<PermissionBinding>> GetOverridenRulesBindingsAsync(IEnumerable<Guid> appInstanceIds = null, List<Guid> relatedRoleIds = null);

        /// <summary>
        /// Get identity and its related group permission bindings instance wise<br/>
        /// Will filter result by role id
        /// </summary>
        /// <param name="identity">Identity will be used to filter result by the identity and its related group identity</param>
        /// <param name="appInstanceIds">App Instance id will be used to filter response by the given app instance</param>
        /// <param name="relatedRoleIds"></param>
        /// <returns></returns>
        ValueTask<IList<PermissionBinding>> GetIdentityRelatedBindingsAsync(Identity identity, IEnumerable<Guid> appInstanceIds = null, List<Guid> relatedRoleIds = null);

        /// <summary>
        /// Update Rolepermission setting for current extension. This method requires query role resource permission from Calrara central.
        /// </summary>
        /// <param name="updateInput"></param>
        /// <returns></returns>
        ValueTask<PermissionBindingsChangeInfo> AddOrUpdatePermissionsForCurrentExtensionAsync(IPermissionBindingsUpdateInput updateInput);

        /// <summary>
        /// Update identity permission state on role.
        /// </summary>
        /// <param name="updateInput"></param>
        /// <returns></returns>
        /// <exception cref="UnauthorizedAccessException">Current identity is not array to update the identity permission state</exception>
        ValueTask<PermissionBindingsChangeInfo> UpdatePermissionStateAsync(IPermissionBindingStateUpdateInput updateInput);

        /// <summary>
        /// Get all identities which have permission for give roles and resources
        /// </summary>
        /// <param name="roleIds"></param>
        /// <param name="resources"></param>
        /// <returns></returns>
        ValueTask<IEnumerable<Identity>> GetAuthorizedIdentitiesAsync(Guid[] roleIds, string[] resources);

        /// <summary>
        /// Service method to ensure current session has latest permission binding cache with given parameters.<br/>
        /// Since application don't aware about the instance of permission binding memory cache, the application caller can't ensure about the latest cached item of current instance.<br/>
        /// This method will ensure about the latest version of permission binding cache memory is mapped to the session.
        /// </summary>
        /// <param name="includeNonAppInstanceScopedBindings"></param>
        /// <param name="appInstanceIds"></param>
        /// <returns></returns>
        ValueTask EnsureLatestCacheInSession(bool includeNonAppInstanceScopedBindings, params Guid[] appInstanceIds);

        /// <summary>
        /// Ensure current session has latest permission binding cache for the given permission bindings change.
        /// </summary>
        /// <param name="changeInfo"></param>
        /// <returns></returns>
        ValueTask EnsureLatestCacheInSession(PermissionBindingsChangeInfo changeInfo);
    }
}
