using Calrara.Fx.Models.EnterpriseProperties;

namespace Calrara.Fx.Queries.Models
{
    /// <summary>
    /// What a query needs to know about one property name.
    /// </summary>
    public class QueryPropertyInfo
    {
        /// <summary>
        /// The name as the caller gave it.
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// The column name the query filters and sorts on.
        /// </summary>
        public string FilterColumnName { get; set; }

        /// <summary>
        /// The definition of the property; null for special and mapped names and names without one.
        /// </summary>
        public EnterprisePropertyDefinition EnterpriseProperty { get; set; }

        /// <summary>
        /// Passes values on without conversion for the property's type (set by RawQuery).
        /// </summary>
        public bool UseBaseQuery { get; set; }
    }
}
