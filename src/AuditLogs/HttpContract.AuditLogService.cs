/*
 * Holds the HTTP contract of the audit log service: the interface an HTTP client implements and
 * the route strings it calls. The private constructor keeps the outer class from being created, so
 * it serves only as a container for the nested types.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.AuditLogs;
using Calrara.Fx.Models.AuditLogs;
using Calrara.Fx.Models.Shared;

namespace Calrara.Fx.AuditLogs
{
    public sealed class HttpContract
    {
        private HttpContract()
        {
        }

        /// <summary>
        /// HttpContract for audit log services
        /// </summary>
        public class AuditLogService
        {
            /// <summary>
            /// Implemented by the nested HTTP client in AuditLogServiceOverHttp; each call returns
            /// the whole ApiResponse, not only its data.
            /// </summary>
            public interface Interface
            {
                /// <summary>
                /// Get settings
                /// </summary>
                /// <returns>The audit log settings response</returns>
                ValueTask<ApiResponse<AuditLogSettings>> GetSettingsAsync();

                /// <summary>
                /// Add an audit log entry
                /// </summary>
                /// <returns>The added audit log response</returns>
                ValueTask<ApiResponse<AuditLog>> AddAsync(AuditLog log);

                /// <summary>
                /// Add a list of audit log entries
                /// </summary>
                /// <returns>The added audit logs response</returns>
                ValueTask<ApiResponse<IList<AuditLog>>> AddLogsAsync(IList<AuditLog> logs);
            }

            public static class Routes
            {
                /// <summary>
                /// Each full route below is built from this base; for example, AddAuditLogAsync
                /// becomes "api/logs/log".
                /// </summary>
                public const string BaseRoute = "api/logs";
                /// <summary>
                /// Same string as GetAuditLogSettingsAsync, so both resolve to "api/logs/settings".
                /// </summary>
                public const string AddOrUpdateAuditLogSettingsAsync = $"{BaseRoute}/settings";
                public const string GetAuditLogSettingsAsync = $"{BaseRoute}/settings";
                public const string AddAuditLogAsync = $"{BaseRoute}/log";
                public const string AddAuditLogsAsync = $"{BaseRoute}/addLogs";
                public const string GetAuditLogsAsync = $"{BaseRoute}/logs";
                public const string GetAuditLogsNextAsync = $"{BaseRoute}/nextPage";
                public const string GetByIdAsync = $"{BaseRoute}/byid";
                public const string GetCategoriesAsync = $"{BaseRoute}/categories";
                /// <summary>
                /// Route segments without the base prefix; each matches the tail of a full route
                /// above, for example Add is the "log" in AddAuditLogAsync.
                /// </summary>
                public static class Partial
                {
                    public const string Settings = "settings";
                    public const string Add = "log";
                    public const string AddLogs = "addLogs";
                    public const string Get = "logs";
                    public const string GetNext = "nextPage";
                    public const string GetById = "byid";
                    public const string GetCategories = "categories";
                }
            }
        }
    }
}
