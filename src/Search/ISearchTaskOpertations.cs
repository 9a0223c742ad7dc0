using Calrara.Fx.Models.Search.Tasks;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Search
{
    /// <summary>
    /// This interface allows you to query the time spent on a search task
    /// </summary>
    [Obsolete]
    public interface ISearchTaskOpertations
    {
        /// <summary>
        /// This method fetches a document each time with a fibonacci back off check. Max backoff
        /// is the max waitTimeMs attribute. The number of fetches depends on how fast the document
        /// is processed server side. Required time may vary and the number of server calls will also vary.
        /// </summary>
        /// <param name="taskIdentifier">The task instance.</param>
        /// <param name="maxWaitTimeMs">Max time to wait before timeout in milliseconds. Default: 5000 ms</param>
        /// <returns>The search task as it looks at timeout.</returns>
        Task<SearchTask> WaitForTaskAsync(SearchTaskIdentifier taskIdentifier, int maxWaitTimeMs = 5000);
    }
}
