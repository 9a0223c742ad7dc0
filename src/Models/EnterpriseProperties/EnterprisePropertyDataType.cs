using System;

namespace Calrara.Fx.Models.EnterpriseProperties
{
    /// <summary>
    /// How the values of a property data type are indexed, which decides how they are queried.
    /// </summary>
    public enum PropertyIndexedType
    {
        Text,
        MultilingualText,
        Number,
        DateTime,
        YesNo,
        Person,
        Language,
        TaxonomySingleValue,
        TaxonomyMultipleValue
    }

    /// <summary>
    /// A data type of enterprise properties.
    /// </summary>
    public class EnterprisePropertyDataType
    {
        /// <summary>
        /// The data type's id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// How values of this type are indexed.
        /// </summary>
        public PropertyIndexedType IndexedType { get; set; }
    }
}
