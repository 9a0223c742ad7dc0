using System;

namespace Calrara.Fx.Models.EnterpriseProperties
{
    /// <summary>
    /// An enterprise property: its names and its data type.
    /// </summary>
    public class EnterprisePropertyDefinition
    {
        /// <summary>
        /// The property's id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The name the property is looked up by (exact match).
        /// </summary>
        public string InternalName { get; set; }

        /// <summary>
        /// The id of the data type, one of <see cref="Calrara.Fx.Constants.EnterprisePropertyDataTypes"/> for the built-in ones.
        /// </summary>
        public Guid EnterprisePropertyDataTypeId { get; set; }

        /// <summary>
        /// The data type; filled when asked for with the type data.
        /// </summary>
        public EnterprisePropertyDataType EnterprisePropertyDataType { get; set; }
    }
}
