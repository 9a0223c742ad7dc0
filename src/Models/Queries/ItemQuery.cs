using System.Collections.Generic;

namespace Calrara.Fx.Models.Queries
{
    /// <summary>
    /// A query for items: a filter tree, sort keys and paging.
    /// </summary>
    public class ItemQuery
    {
        /// <summary>
        /// The root filter, or null for all items.
        /// </summary>
        public QueryFilter Filters { get; set; }

        /// <summary>
        /// Asks for the total number of matches as well.
        /// </summary>
        public bool IncludeTotal { get; set; }

        /// <summary>
        /// The sort keys, first one first; starts empty.
        /// </summary>
        public List<QueryOrder> OrderBy { get; set; } = new List<QueryOrder>();

        /// <summary>
        /// The most items to return.
        /// </summary>
        public int? ItemLimit { get; set; }

        /// <summary>
        /// The number of matches to pass over before the first one returned.
        /// </summary>
        public int? Skip { get; set; }
    }
}
