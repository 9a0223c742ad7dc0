using Calrara.Fx.Models.EnterpriseProperties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// An identity as its provider knows it: a user, a group or an anonymous identity. Read from
    /// JSON as the class its <see cref="Type"/> names.
    /// </summary>
    [JsonConverter(typeof(ResolvedIdentityJsonConverter))]
    public interface IResolvedIdentity
    {
        /// <summary>
        /// The identity that was resolved.
        /// </summary>
        Identity Identity { get; }

        /// <summary>
        /// The kind of identity.
        /// </summary>
        IdentityTypes Type { get; }

        /// <summary>
        /// The identity's profile values by property name (department, country, ...), read by
        /// queries and dynamic group rules.
        /// </summary>
        EnterprisePropertyDictionary Properties { get; }
    }

    /// <summary>
    /// The members every resolved identity has.
    /// </summary>
    public abstract class ResolvedIdentity : IResolvedIdentity
    {
        /// <inheritdoc />
        public Identity Identity { get; set; }

        /// <inheritdoc />
        public IdentityTypes Type { get; set; }

        /// <inheritdoc />
        public EnterprisePropertyDictionary Properties { get; set; } = new EnterprisePropertyDictionary();
    }

    /// <summary>
    /// Reads a resolved identity as the class of its type: users, anonymous identities, and groups
    /// for the rest. Writing is left to the default.
    /// </summary>
    public class ResolvedIdentityJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => typeof(IResolvedIdentity).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            if (token.Type == JTokenType.Null)
                return null;

            var type = ((JObject)token).GetValue(nameof(IResolvedIdentity.Type), StringComparison.OrdinalIgnoreCase)?.ToObject<IdentityTypes>();
            var result = !objectType.IsAbstract ? Activator.CreateInstance(objectType) : type switch
            {
                IdentityTypes.User => new ResolvedUserIdentity(),
                IdentityTypes.Anonymous => new ResolvedAnonymousIdentity(),
                _ => (object)new ResolvedGroupIdentity()
            };
            serializer.Populate(token.CreateReader(), result);
            return result;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
    }
}
