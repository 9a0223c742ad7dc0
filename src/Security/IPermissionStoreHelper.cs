using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Permission handling shared helper service.
    /// </summary>
    public interface IPermissionStoreHelper
    {

        /// <summary>
        /// Get all calrara roles defintiion
        /// </summary>
        /// <returns></returns>
        ValueTask<IList<CalraraRole>> GetAllRolesAsync();

        /// <summary>
        /// Get permission bindings mapping foe provided query input.
        /// </summary>
        /// <param name="queryInput"></param>
        /// <returns></returns>
        ValueTask<IList<PermissionBinding>> GetPermissionBindingsAsync(PermissionBindingsQueryInput queryInput);

        /// <summary>
        /// Get all group identities that are related to the current identity
        /// </summary>
        /// <returns></returns>
        ValueTask<IList<GroupIdentity>> GetAllRelatedGroupIdentitiesAsync();
    }

}
