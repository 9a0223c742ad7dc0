using System.Collections.Generic;

namespace Calrara.Fx.Models.Queries
{
    /// <summary>
    /// The items an <see cref="ItemQuery"/> returned.
    /// </summary>
    public class ItemQueryResult<T>
    {
        /// <summary>
        /// The page of items.
        /// </summary>
        public IList<T> Items { get; set; }

        /// <summary>
        /// The total number of matches, when the query asked for it.
        /// </summary>
        public int? Total { get; set; }
    }
}
