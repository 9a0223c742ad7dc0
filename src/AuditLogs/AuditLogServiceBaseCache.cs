using Calrara.Fx.Caching;
using Calrara.Fx.Models.AuditLogs;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;

namespace Calrara.Fx.AuditLogs
{
    /// <summary>
    /// Contains commone logic to handle audit log entries based on configured settings. Cache layer to prevent to much locking in extensions
    /// </summary>
    public abstract class AuditLogServiceBaseCache
    {
        /// <summary>
        /// The synchronized cache used for the audit log settings
        /// </summary>
        protected abstract ICalraraCacheWithKeyHelper<ICalraraSynchronizedMemoryCache> CacheHelper { get; }

        /// <summary>
        /// One key per cache key helper, so every instance sharing the helper shares one cached
        /// settings value.
        /// </summary>
        private static readonly string CacheKey = "AuditLogSettingsCacheKey";
        /// <summary>
        /// Get's the settings sync from ICalraraSynchronizedMemoryCache cache.
        /// </summary>
        /// <returns>AuditLogSettings</returns>
        public async ValueTask<AuditLogSettings?> GetSettingsAsync()
        {
            // Read and invalidate must build the key the same way or invalidation misses the
            // cached entry.
            var cacheKey = CacheHelper.CreateKey(CacheKey);
            // Settings are fetched only when the cache has no entry; a null result is wrapped and
            // returned as null.
            var result = await CacheHelper.Instance.GetOrSetDependencyCacheAsync(cacheKey, async cacheEntry =>
            {
                return await GetSettingsInternalAsync();
            });

            return result.Value;
        }
        /// <summary>
        /// Function to be called when injecting this abstract class to the fx audit log service class. This will hook up adding audit log entries. 
        /// </summary>
        /// <returns>True if it calls add function</returns>
        public async ValueTask<bool> IsAuditLogEnabledAsync()
        {
            var settings = await GetSettingsAsync();
            // Missing settings count as disabled, so nothing is forwarded until settings exist and
            // enable logging.
            if (settings?.EnableLogging ?? false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Add's an audit log entry async to an Calrara spesific audit log service
        /// </summary>
        /// <param name="log">The audit log entry to add</param>
        /// <returns>AuditLog or null if logging is disabled</returns>
        public async ValueTask<AuditLog?> AddAsync(AuditLog log)
        {
            // Settings are checked on every add, so a cleared cache lets a change in the setting
            // apply to the next entry.
            if (await IsAuditLogEnabledAsync())
            {
                return await AddAuditLogInternalAsync(log);
            }

            return null;
        }
        /// <summary>
        /// Add's an audit log entry list async to an Calrara spesific audit log service
        /// </summary>
        /// <param name="logs">List of AuditLog to persist</param>
        /// <returns>IList of AuditLog or null if logging is disabled</returns>
        public async ValueTask<IList<AuditLog>?> AddLogsAsync(IList<AuditLog> logs)
        {
            // The whole list is forwarded or skipped as one, based on a single settings read.
            if (await IsAuditLogEnabledAsync())
            {
                return await AddAuditLogsInternalAsync(logs);
            }

            return null;
        }

        /// <summary>
        /// Removes the cached settings so they are read again on the next request
        /// </summary>
        protected void InvalidateCacheAsSynchronized()
        {
            // Must match the key built in GetSettingsAsync for the removal to hit.
            var cacheKey = CacheHelper.CreateKey(CacheKey);
            CacheHelper.Instance.Remove(cacheKey);
        }

        /// <summary>
        /// Get settings
        /// </summary>
        /// <returns>Settings or null if no settings exists</returns>
        protected abstract ValueTask<AuditLogSettings?> GetSettingsInternalAsync();
        /// <summary>
        /// Add an audit log entry
        /// </summary>
        /// <param name="log">The audit log entry to add</param>
        /// <returns>AuditLog or null if no logs are added</returns>
        protected abstract ValueTask<AuditLog?> AddAuditLogInternalAsync(AuditLog log);
        /// <summary>
        /// Add's an audit log entry list async to an Calrara spesific audit log service
        /// </summary>
        /// <param name="logs">List of AuditLog to persist</param>
        /// <returns>IList of AuditLog or null if no logs are added</returns>
        protected abstract ValueTask<IList<AuditLog>?> AddAuditLogsInternalAsync(IList<AuditLog> logs);
    }
}
