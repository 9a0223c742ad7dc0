using System;
using System.Collections.Generic;
using Calrara.Fx.Models.Queries;
using Newtonsoft.Json;

namespace Calrara.Fx.Models.TargetingProperties
{
    /// <summary>
    /// A targeting property: values that users get from their own properties. Read from JSON as
    /// <see cref="TargetingProperty{T}"/> of <see cref="TargetingPropertyData"/>, the one kind the
    /// platform sends.
    /// </summary>
    [JsonConverter(typeof(TargetingPropertyJsonConverter))]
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

    /// <summary>
    /// Reads a targeting property into a new <see cref="TargetingProperty{T}"/> of
    /// <see cref="TargetingPropertyData"/> when an interface is asked for, else into the asked type;
    /// writes as the default does.
    /// </summary>
    public class TargetingPropertyJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => typeof(ITargetingProperty).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            var property = existingValue ?? Activator.CreateInstance(objectType.IsInterface ? typeof(TargetingProperty<TargetingPropertyData>) : objectType);
            serializer.Populate(reader, property);
            return property;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
