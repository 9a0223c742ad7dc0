using System.Collections.Generic;

namespace Calrara.Fx.Models.Queries
{
    /// <summary>
    /// One condition of a query and the conditions nested under it.
    /// </summary>
    public class QueryFilter
    {
        /// <summary>
        /// The column or internal name of the property.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// The values compared with; IsNull and IsNotNull give one null value.
        /// </summary>
        public IList<object> PropertyValues { get; set; }

        /// <summary>
        /// The comparison.
        /// </summary>
        public FilterOperator Operator { get; set; }

        /// <summary>
        /// How this filter joins what precedes it in its parent.
        /// </summary>
        public FilterLogicalOperator LogicalOperator { get; set; }

        /// <summary>
        /// The nested filters, in order; starts empty.
        /// </summary>
        public List<QueryFilter> Filters { get; set; } = new List<QueryFilter>();
    }
}
