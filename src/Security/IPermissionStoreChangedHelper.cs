using Calrara.Fx.Models.Security;
using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Represents permission binding changes for the extension(All roles of the extension)
    /// </summary>
    public interface IPermissionStoreChangedHelper
    {
        /// <summary>
        /// Add or update permission bindings.<br />
        /// <remarks>
        /// In case of extension bindings being added then function will filter bindings by role ids belong to extension<br />
        /// In case of extension bindings being removed belong to extension then the rest of the binding will be merged.
        /// </remarks>
        /// </summary>
        /// <param name="updateInput"></param>
        /// <returns></returns>
        ValueTask<PermissionBindingsChangeInfo> AddOrUpdatePermissionsAsync(IPermissionBindingsUpdateInput updateInput);

        /// <summary>
        /// Update bindings provided permission state (e.g. Override, Inherit, Grant, Deny) on given roles and identity for current extension. 
        /// </summary>
        /// <param name="updateInput"></param>
        /// <returns></returns>
        ValueTask<PermissionBindingsChangeInfo> UpdatePermissionStateAsync(IPermissionBindingStateUpdateInput updateInput);

        /// <summary>
        /// Ensure hierarchy in between identity. This is useful on for building 'Access' role with group membership.
        /// </summary>
        /// <param name="mappingInput"></param>
        /// <returns></returns>
        ValueTask<PermissionBindingsChangeInfo> MapPermissionInheritanceAsync(PermissionInheritanceMappingInput mappingInput);

        /// <summary>
        /// Remove hierarchy in between identity. This is useful on for building 'Access' role with identity membership.
        /// </summary>
        /// <param name="mappingInput"></param>
        /// <returns></returns>
        ValueTask<PermissionBindingsChangeInfo> UnmapPermissionInheritanceAsync(PermissionInheritanceMappingInput mappingInput);
    }
}
