using System;
using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;

namespace Calrara.Fx.ConnectedTenant
{
    using Calrara.Fx.Models.ConnectedTenant;

    /// <summary>
    /// A service to manage connected tenants
    /// </summary>
    public interface IConnectedTenantService
    {
        /// <summary>
        /// Get the available connected tenants by calling the central multi-tenant API
        /// </summary>
        ValueTask<IList<ConnectedTenant>> GetAllAsync();

        /// <summary>
        /// Create a new connected tenant
        /// </summary>
        ValueTask<ConnectedTenant> CreateAsync(ConnectedTenant connectedTenant);

        /// <summary>
        /// Edit an existing connected tenant
        /// </summary>
        ValueTask<ConnectedTenant> UpdateAsync(ConnectedTenant connectedTenant);

        /// <summary>
        /// Get a connected tenant by the id
        /// </summary>
        ValueTask<ConnectedTenant> GetByIdAsync(Guid id);

        /// <summary>
        /// Delete a connected tenant
        /// </summary>
        Task DeleteAsync(Guid id);

        /// <summary>
        /// Get basic information about the current tenant
        /// </summary>
        ValueTask<ConnectedTenantInfo> GetTenantInfoAsync();

        /// <summary>
        /// Get the secret for authenticating against the connected tenant for a current tenant
        /// </summary>
        ValueTask<ConnectedTenantSecret> GetConnectedTenantSecretAsync(Guid id);
    }
}
