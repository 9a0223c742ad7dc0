using System;
using System.Collections.Generic;
using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Models.TargetingProperties
{
    /// <summary>
    /// A targeting property: values that users get from their own properties.
    /// </summary>
    public interface ITargetingProperty
    {
        /// <summary>
        /// The property's id.
        /// </summary>
        Guid Id { get; }
    }

    /// <summary>
    /// A targeting property and its data.
    /// </summary>
    public class TargetingProperty<T> : ITargetingProperty
    {
        /// <summary>
        /// The property's id, given by the platform when empty.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// What the property holds.
        /// </summary>
        public T Data { get; set; }
    }

    /// <summary>
    /// The values of a targeting property.
    /// </summary>
    public class TargetingPropertyData
    {
        /// <summary>
        /// The values a user can get, each with the filter that gives it.
        /// </summary>
        public List<TargetingPropertyTerm> Terms { get; set; } = new List<TargetingPropertyTerm>();
    }

    /// <summary>
    /// One value of a targeting property.
    /// </summary>
    public class TargetingPropertyTerm
    {
        /// <summary>
        /// The value's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The filter on the user's enterprise properties (e.g. Department equals Sales) that a
        /// user must match to get this value.
        /// </summary>
        public QueryFilter Filter { get; set; }
    }
}
