namespace Calrara.Fx.Models.TransactionLogs
{
    /// <summary>
    /// Filters a transaction log query.
    /// </summary>
    public class TransactionLogFilter
    {
    }
}
