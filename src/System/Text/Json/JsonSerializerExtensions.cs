using System.Text.Json;

namespace System.Text.Json
{
    public static class JsonSerializerExtensions
    {
        /// <summary>
        /// When no options are passed, property names are read as camelCase; a caller's options are
        /// used exactly as given.
        /// </summary>
        public static T Deserialize<T>(this string data, JsonSerializerOptions jsonSerializerOptions = null)
        {
            if (jsonSerializerOptions == null)
            {
                jsonSerializerOptions = new JsonSerializerOptions()
                {
                    PropertyNamingPolicy = JsonNamingPolicy.CamelCase
                };
            }
            // Throws JsonException on invalid JSON and ArgumentNullException on a null string.
            return JsonSerializer.Deserialize<T>(data, jsonSerializerOptions);
        }

        /// <summary>
        /// Serialize the data to a string using System.Text.Json and the given options.
        /// </summary>
        /// <param name="data">The data to serialize.</param>
        /// <param name="jsonSerializerOptions">The options to use when serializing the data.</param>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <returns>The serialized string.</returns>
        public static string Serialize<T>(this T data, JsonSerializerOptions jsonSerializerOptions = null)
        {
            // The default options write property names in camelCase, matching the Deserialize
            // default above.
            if (jsonSerializerOptions == null)
            {
                jsonSerializerOptions = new JsonSerializerOptions()
                {
                    PropertyNamingPolicy = JsonNamingPolicy.CamelCase
                };
            }

            return JsonSerializer.Serialize(data, jsonSerializerOptions);
        }
    }
}
