using Calrara.Fx.Models.Identities;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Calrara.Fx.Models.EnterpriseProperties
{
    /// <summary>
    /// An item's property values by internal name, as JSON left them (plain values, JValue or
    /// JArray) or as set in code. Each getter converts the value to its type and gives null when the
    /// property is missing or null.
    /// </summary>
    public class EnterprisePropertyDictionary : Dictionary<string, object>
    {
        /// <summary>
        /// The value as text.
        /// </summary>
        public string GetText(string name) => Get(name)?.ToObject<string>();

        /// <summary>
        /// The value as a whole number.
        /// </summary>
        public int? GetNumber(string name) => Get(name)?.ToObject<int?>();

        /// <summary>
        /// The value as a date and time; text is read with the invariant culture.
        /// </summary>
        public DateTimeOffset? GetDateTime(string name) => Get(name)?.ToObject<DateTimeOffset?>();

        /// <summary>
        /// The value as yes or no.
        /// </summary>
        public bool? GetBoolean(string name) => Get(name)?.ToObject<bool?>();

        /// <summary>
        /// The identities of a person property; a single value gives a list of one.
        /// </summary>
        public IList<Identity> GetPerson(string name) => AsArray(Get(name))?.ToObject<List<Identity>>();

        /// <summary>
        /// The term ids of a taxonomy property; a single value gives a list of one.
        /// </summary>
        public IList<Guid> GetTaxonomy(string name) => AsArray(Get(name))?.ToObject<List<Guid>>();

        private JToken Get(string name)
        {
            if (!TryGetValue(name, out var value) || value == null)
                return null;

            var token = value as JToken ?? JToken.FromObject(value);
            return token.Type == JTokenType.Null ? null : token;
        }

        private static JToken AsArray(JToken token) => token == null || token is JArray ? token : new JArray(token);
    }
}
