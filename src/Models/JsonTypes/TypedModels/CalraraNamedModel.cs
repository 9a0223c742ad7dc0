using Calrara.Fx.Models.Settings;
using System;

namespace Calrara.Fx.Models.JsonTypes.TypedModels
{
    /// <summary>
    /// The base of the typed models a property bag stores, named after its type.
    /// </summary>
    public class CalraraNamedModel : ICalraraNamedModel
    {
        public CalraraNamedModel()
        {
            Name = GetType().FullName;
        }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public Guid CalraraServiceId { get; set; }
    }
}
