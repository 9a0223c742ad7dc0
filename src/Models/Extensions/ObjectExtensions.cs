using Newtonsoft.Json.Linq;

namespace Calrara.Fx.Models.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The value as <typeparamref name="T"/>: itself when it is one, else converted through
        /// its JSON (e.g. an object read from JSON without its type); default for null.
        /// </summary>
        public static T CastTo<T>(this object value)
        {
            return value switch
            {
                null => default,
                T typed => typed,
                _ => (value as JToken ?? JToken.FromObject(value)).ToObject<T>()
            };
        }
    }
}
