namespace Calrara.Fx.Models.TransactionLogs
{
    /// <summary>
    /// One log of a transaction, identified by transaction id, name and region.
    /// </summary>
    public class TransactionLog
    {
    }
}
