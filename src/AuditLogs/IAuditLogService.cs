using Calrara.Fx.Models.AuditLogs;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.AuditLogs
{
    /// <summary>
    /// Service used to handle access audit logs
    /// </summary>
    public interface IAuditLogService
    {
        /// <summary>
        /// Gets a tenants' <see cref="AuditLogSettings"/> 
        /// </summary>
        /// <returns>An instance of <see cref="AuditLogSettings"/></returns>
        ValueTask<AuditLogSettings> GetSettingsAsync();

        /// <summary>
        /// Checks whether the tenant has audit log enabled
        /// </summary>
        ValueTask<bool> IsAuditLogEnabledAsync();

        /// <summary>
        /// Creates an <see cref="AuditLog"/> record if tenant has enabled audit log in settings.
        /// </summary>
        /// <param name="log">An instance of <see cref="AuditLog"/></param>
        /// <returns>
        /// An instance of <see cref="AuditLog"/> if audit log is enabled for tenant, otherwise returns default instance of <see cref="AuditLog"/>
        /// </returns>
        ValueTask<AuditLog> AddAsync(AuditLog log);

        /// <summary>
        /// Creates multiple <see cref="AuditLog"/> records if audit log is enabled for tenant.
        /// </summary>
        /// <param name="logs">A list of <see cref="AuditLog"/>.</param>
        /// <returns>A filtered list of logs which children can be audited. If audit log is disabled for tenant, returns an empty <see cref="AuditLog"/> collection</returns>
        ValueTask<IList<AuditLog>> AddLogsAsync(IList<AuditLog> logs);
    }
}
