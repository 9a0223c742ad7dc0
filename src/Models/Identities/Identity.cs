using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// The kinds of identity.
    /// </summary>
    public enum IdentityTypes
    {
        User,
        Group,
        Anonymous,
        DynamicGroup
    }

    /// <summary>
    /// An identity: a type and an id. Its one string form, the uid, is "{Type}:{Id}", e.g.
    /// "User:3f2504e0-4f89-11d3-9a0c-0305e82c3301"; ToString, the explicit cast to string, query
    /// parameters, dictionary keys and JSON values all use it, and <see cref="Parse"/> reads it
    /// back into the subclass of that type. Two identities are equal when their uids are.
    /// </summary>
    [JsonConverter(typeof(IdentityJsonConverter))]
    [TypeConverter(typeof(IdentityTypeConverter))]
    public abstract class Identity : IEquatable<Identity>
    {
        protected Identity(Guid id, IdentityTypes type)
        {
            Id = id;
            Type = type;
        }

        /// <summary>
        /// The identity's id.
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// The kind of identity.
        /// </summary>
        public IdentityTypes Type { get; }

        /// <summary>
        /// Reads a uid ("{Type}:{Id}") into the subclass of its type.
        /// </summary>
        public static Identity Parse(string uid)
        {
            var separator = uid?.IndexOf(':') ?? -1;
            if (separator < 0
                || !Enum.GetNames<IdentityTypes>().Contains(uid[..separator], StringComparer.OrdinalIgnoreCase)
                || !Enum.TryParse<IdentityTypes>(uid[..separator], true, out var type)
                || !Guid.TryParse(uid[(separator + 1)..], out var id))
                throw new FormatException($"'{uid}' is not an identity uid");

            return Create(id, type);
        }

        /// <summary>
        /// Creates the subclass of the given type.
        /// </summary>
        public static Identity Create(Guid id, IdentityTypes type)
        {
            return type switch
            {
                IdentityTypes.User => new UserIdentity(id),
                IdentityTypes.Group => new GroupIdentity(id),
                IdentityTypes.Anonymous => new AnonymousIdentity(id),
                IdentityTypes.DynamicGroup => new DynamicGroupIdentity(id),
                _ => throw new FormatException($"'{type}' is not an identity type")
            };
        }

        public bool IsUser() => Type == IdentityTypes.User;

        public bool IsAnonymous() => Type == IdentityTypes.Anonymous;

        public bool IsGroup() => Type == IdentityTypes.Group;

        public bool IsDynamicGroup() => Type == IdentityTypes.DynamicGroup;

        /// <summary>
        /// The uid, "{Type}:{Id}".
        /// </summary>
        public override string ToString() => $"{Type}:{Id}";

        public bool Equals(Identity other) => other is not null && Type == other.Type && Id == other.Id;

        public override bool Equals(object obj) => Equals(obj as Identity);

        public override int GetHashCode() => HashCode.Combine(Type, Id);

        public static bool operator ==(Identity left, Identity right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(Identity left, Identity right) => !(left == right);

        public static explicit operator string(Identity identity) => identity?.ToString();

        public static explicit operator Identity(string uid) => uid == null ? null : Parse(uid);
    }

    /// <summary>
    /// An identity that can sign in or be the current one: a user or an anonymous visitor.
    /// </summary>
    public abstract class AuthenticatableIdentity : Identity
    {
        protected AuthenticatableIdentity(Guid id, IdentityTypes type) : base(id, type)
        {
        }
    }

    public class UserIdentity : AuthenticatableIdentity
    {
        public UserIdentity(Guid id) : base(id, IdentityTypes.User)
        {
        }
    }

    public class AnonymousIdentity : AuthenticatableIdentity
    {
        public AnonymousIdentity(Guid id) : base(id, IdentityTypes.Anonymous)
        {
        }
    }

    public class GroupIdentity : Identity
    {
        public GroupIdentity(Guid id) : base(id, IdentityTypes.Group)
        {
        }
    }

    /// <summary>
    /// A group whose members are given by a rule set.
    /// </summary>
    public class DynamicGroupIdentity : Identity
    {
        public DynamicGroupIdentity(Guid id) : base(id, IdentityTypes.DynamicGroup)
        {
        }
    }

    /// <summary>
    /// Writes an identity as its uid; reads a uid, or an object with Type and Id.
    /// </summary>
    public class IdentityJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => typeof(Identity).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            return token.Type switch
            {
                JTokenType.Null => null,
                JTokenType.Object => Identity.Create(
                    ((JObject)token).GetValue(nameof(Identity.Id), StringComparison.OrdinalIgnoreCase).ToObject<Guid>(),
                    ((JObject)token).GetValue(nameof(Identity.Type), StringComparison.OrdinalIgnoreCase).ToObject<IdentityTypes>()),
                _ => Identity.Parse(token.ToString())
            };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString());
        }
    }

    /// <summary>
    /// Converts between an identity and its uid, e.g. for dictionary keys.
    /// </summary>
    public class IdentityTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => value is string uid ? Identity.Parse(uid) : base.ConvertFrom(context, culture, value);
    }
}
