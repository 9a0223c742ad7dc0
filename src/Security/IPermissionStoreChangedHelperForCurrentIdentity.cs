using System.Threading.Tasks;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Service to evaluate permission setting change for current identity.
    /// </summary>
    public interface IPermissionStoreChangedHelperForCurrentIdentity
    {

        /// <summary>
        /// Initialize permission process.
        /// </summary>
        /// <param name="permissionSettingsWithContext"></param>
        /// <returns>Process that holds state and is responsible for actually update permissions, or null if the budleIdentity is not valid</returns>
        ValueTask<IPermissionChangedContext> InitUpdateAsync(RolePermissionSettingWithContextParam permissionSettingsWithContext);
    }

}
