/*
 * Declares asynchronous storage operations for data migration history records, all returned as
 * ValueTask.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.DataMigrationsHistory;

namespace Calrara.Fx.DataMigrationsHistory
{
    public interface IDataMigrationsHistoryService
    {
        ValueTask<Models.DataMigrationsHistory.DataMigrationsHistory> AddAsync(Models.DataMigrationsHistory.DataMigrationsHistory dataMigration);
        ValueTask<Models.DataMigrationsHistory.DataMigrationsHistory> UpdateAsync(Models.DataMigrationsHistory.DataMigrationsHistory dataMigration);
        ValueTask<IList<Models.DataMigrationsHistory.DataMigrationsHistory>> GetAllAsync();
        ValueTask<DataMigrationsHistoryWithTracking> GetAllWithTrackingAsync();
        ValueTask RemoveTrackingAsync();
        /// <summary>
        /// Answers, for one history entry identified by Guid, whether it counts as completed.
        /// </summary>
        ValueTask<bool> CheckIsCompletedAsync(Guid id);
    }
}
