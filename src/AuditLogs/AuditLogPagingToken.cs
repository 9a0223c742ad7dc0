/*
 * Model of a paging token for audit log queries, built on the shared JSON base type and the audit
 * page token interface.
 */
using Calrara.Fx.AuditLogs;
using Calrara.Fx.Models.AuditLogs;
using Calrara.Fx.Models.JsonTypes;
using Calrara.Fx.Models.Shared;

namespace Calrara.Fx.AuditLogs
{
    /// <summary>
    /// General implementation of pagingtoken interface
    /// </summary>
    public class AuditLogPagingToken : CalraraJsonBase, IAuditLogPageToken
    {
        public int LowestAuditId { get; set; }

        public int ResultLimit { get; set; }

        /// <summary>
        /// Starts as a new AuditFilter, so a newly created token never carries a null filter.
        /// </summary>
        public AuditFilter AuditFilter { get; set; } = new AuditFilter();
    }
}
