namespace Calrara.Fx.Models.AuditLogs
{
    /// <summary>
    /// An entry of the tenant's audit log.
    /// </summary>
    public class AuditLog
    {
        /// <summary>
        /// The entry's id, given by the platform in ascending order.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// What happened.
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// The tenant's audit log settings.
    /// </summary>
    public class AuditLogSettings
    {
        /// <summary>
        /// Whether entries are kept; while false nothing is sent to the platform.
        /// </summary>
        public bool EnableLogging { get; set; }
    }

    /// <summary>
    /// Which audit log entries a page holds.
    /// </summary>
    public class AuditFilter
    {
    }

    /// <summary>
    /// Where a page of audit log entries starts.
    /// </summary>
    public interface IAuditLogPageToken
    {
    }
}
