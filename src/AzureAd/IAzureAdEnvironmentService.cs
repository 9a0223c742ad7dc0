using Calrara.Fx.Models.AzureAd;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.AzureAd

{
    /// <summary>
    /// Contract for reading the directory environment and keeping contributed permissions in step
    /// with it.
    /// </summary>
    public interface IAzureAdEnvironmentService
    {
        /// <summary>
        /// Get the Azure AD Environments
        /// </summary>
        ValueTask<AzureAdEnvironment> GetAsync();

        /// <summary>
        /// Check if that permissions added on a contributed feature are synced to azure ad
        /// </summary>
        /// <param name="permissionIds">Azure-ad-permission ids</param>
        /// <returns>A flag indicating whether the permissions are synced</returns>
        ValueTask<bool> ValidateAzureAdPermissionsSyncedAsync(IList<Guid> permissionIds);

        /// <summary>
        /// sync azure ad permissions
        /// </summary>
        ValueTask SyncAzureAdPermissionsAsync();
    }
}
