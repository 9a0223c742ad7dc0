using Calrara.Fx.Models.TargetingFilter;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.TargetingProperties
{
    /// <summary>
    /// Contains targeting helper methods to be used for targeting purposes
    /// </summary>
    public interface ITargetingHelper
    {
        /// <summary>
        /// Get the list VOs targeted fitting to the given list of URs
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="items"></param>
        /// <param name="getTargetingFilterFactory"></param>
        /// <returns></returns>
        ValueTask<IEnumerable<T>> GetTargetingItemsAsync<T>(IEnumerable<T> items, Func<T, TargetingFilterData> getTargetingFilterFactory);
    }
}
