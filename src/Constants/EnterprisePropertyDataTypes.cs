using Calrara.Fx.Models.EnterpriseProperties;
using System;

namespace Calrara.Fx.Constants
{
    /// <summary>
    /// The built-in enterprise property data types, with fixed ids.
    /// </summary>
    public static class EnterprisePropertyDataTypes
    {
        /// <summary>
        /// Plain text.
        /// </summary>
        public static readonly EnterprisePropertyDataType Text = new()
        {
            Id = new Guid("7d5c1a01-2f4e-4c1b-9a01-000000000001"),
            IndexedType = PropertyIndexedType.Text
        };

        /// <summary>
        /// Whole numbers.
        /// </summary>
        public static readonly EnterprisePropertyDataType Number = new()
        {
            Id = new Guid("7d5c1a01-2f4e-4c1b-9a01-000000000002"),
            IndexedType = PropertyIndexedType.Number
        };

        /// <summary>
        /// Dates with time.
        /// </summary>
        public static readonly EnterprisePropertyDataType DateTime = new()
        {
            Id = new Guid("7d5c1a01-2f4e-4c1b-9a01-000000000003"),
            IndexedType = PropertyIndexedType.DateTime
        };

        /// <summary>
        /// Yes or no.
        /// </summary>
        public static readonly EnterprisePropertyDataType Boolean = new()
        {
            Id = new Guid("7d5c1a01-2f4e-4c1b-9a01-000000000004"),
            IndexedType = PropertyIndexedType.YesNo
        };

        /// <summary>
        /// Identities (users and groups).
        /// </summary>
        public static readonly EnterprisePropertyDataType Person = new()
        {
            Id = new Guid("7d5c1a01-2f4e-4c1b-9a01-000000000005"),
            IndexedType = PropertyIndexedType.Person
        };

        /// <summary>
        /// Taxonomy terms.
        /// </summary>
        public static readonly EnterprisePropertyDataType Taxonomy = new()
        {
            Id = new Guid("7d5c1a01-2f4e-4c1b-9a01-000000000006"),
            IndexedType = PropertyIndexedType.TaxonomyMultipleValue
        };

        /// <summary>
        /// Enterprise keywords, stored as taxonomy terms.
        /// </summary>
        public static readonly EnterprisePropertyDataType EnterpriseKeywords = new()
        {
            Id = new Guid("7d5c1a01-2f4e-4c1b-9a01-000000000007"),
            IndexedType = PropertyIndexedType.TaxonomyMultipleValue
        };
    }
}
