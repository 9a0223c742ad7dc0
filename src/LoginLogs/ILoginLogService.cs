using Calrara.Fx.Models.Authentication;
using Calrara.Fx.Models.Queries;
using System.Threading.Tasks;

namespace Calrara.Fx.LoginLogs
{
    /// <summary>
    /// Service for the login log. Provides query and add capabilities
    /// for storing and retrieving logs about login events.
    /// </summary>
    public interface ILoginLogService
    {
        /// <summary>
        /// Query and page result from login logs with a given filter.
        /// </summary>
        /// <param name="loginLogFilter">Login log filter to process with.</param>
        Task<ItemQueryResult<LoginLogItem>> QueryAsync(LoginLogFilter loginLogFilter);

        /// <summary>
        /// Add new login log to storage based on login log base .
        /// </summary>
        /// <param name="loginLogItemBase">New login log object without identifier.</param>
        Task<LoginLogItem> AddAsync(LoginLogItemBase loginLogItemBase);
    }
}
