/*
 * Stores and queries transaction logs identified by a transaction id, a name and a region. A
 * single method writes a log by adding or updating it. Reads fetch logs by id and region, by
 * region alone, by id alone, or by a filter object, and one read returns the single log for an id
 * and name. GetRegions lists the regions that currently hold logs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Caching;
using Calrara.Fx.Models.TransactionLogs;

namespace Calrara.Fx.TransactionLogs
{
    /// <summary>
    /// Service that provides functionalyty to add or get transaction logs.
    /// </summary>
    public interface ITransactionLogsService
    {
        /// <summary>
        /// Both flags default to false, so a plain call passes the log without asking for its data
        /// or message to be updated. Callers must set updateData or updateMessage when an existing
        /// log's data or message should change. Returns the resulting TransactionLog.
        /// </summary>
        ValueTask<TransactionLog> AddOrUpdateTransactionLogAsync(TransactionLog transactionLog, bool updateData = false, bool updateMessage = false);
        /// <summary>
        /// Get Transaction logs from specific region
        /// </summary>
        /// <param name="transactionId"></param>
        /// <param name="region"></param>
        /// <returns></returns>
        ValueTask<IList<TransactionLog>> GetTransactionLogsAsync(Guid transactionId, string region);


        /// <summary>
        /// Get Transactionlgos list
        /// </summary>
        /// <param name="region"></param>
        /// <returns></returns>
        ValueTask<IList<TransactionLog>> GetTransactionLogsAsync(string region);

        /// <summary>
        /// Get Transaction log where transacton Id and name
        /// </summary>
        /// <param name="transactionId"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        ValueTask<TransactionLog> GetTransactionLogAsync(Guid transactionId, string name);

        /// <summary>
        /// Get over time info for specific resource
        /// </summary>
        /// <param name="transactionId"></param>
        /// <returns></returns>
        ValueTask<IList<TransactionLog>> GetByTransactionIdAsync(Guid transactionId);


        /// <summary>
        /// Get all regions that have logs
        /// </summary>
        /// <returns></returns>
        ValueTask<IList<string>> GetRegions();

        /// <summary>
        /// Get TransactionLogs by filter.
        /// </summary>
        /// <param name="transactionLogFilter"></param>
        /// <returns></returns>
        ValueTask<IList<TransactionLog>> GetTransactionLogsByFilterAsync(TransactionLogFilter transactionLogFilter);
    }
}
