using Calrara.Fx.Models.Extensions;
using System;

namespace Calrara.Fx.Models.Properties.Definitions
{
    /// <summary>
    /// The value of one bound property.
    /// </summary>
    public class PropertyBindingValue
    {
        public Guid PropertyBindingId { get; set; }

        /// <summary>
        /// The value in the shape of its property type, e.g. <see cref="EmailPropertyValue"/>.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// The value as the given property value type.
        /// </summary>
        public T ToValue<T>() => Value.CastTo<T>();
    }
}
