using Calrara.Fx.Models.Security;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Represents service to update permission binding on central server.
    /// </summary>
    public interface IPermissionStoreChangedHelperOverHttp : IPermissionStoreChangedHelper
    {

        /// <summary>
        /// Update permissions with client roleResource. This method is used for central server, 
        /// since client known where permission will be added based on client settings which should be realized on central server.
        /// This method could be used, if the client has knowledge about underneath expanable from the given rolesetting item.
        /// This method only supports one type of scope, for expanding multiple scope types please use other add or update permission method.
        /// </summary>
        /// <param name="permissionSettingsWithContext"></param>
        /// <returns></returns>
        ValueTask<PermissionBindingsChangeInfo> AddOrUpdatePermissionsByCurrentIdentityAsync(RolePermissionSettingWithContextParam permissionSettingsWithContext, Dictionary<Guid, RoleEvaluationResult> roleResources);
    }
}
