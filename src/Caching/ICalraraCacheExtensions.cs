using System.Linq;
using System.Text;

namespace Calrara.Fx.Caching
{
    public static class ICalraraCacheExtensions
    {
        /// <summary>
        /// Gets a <see cref="ICalraraCacheWithKeyHelper{T}"/> using the specified <paramref name="prefix"/> and <paramref name="delimiter"/> to create keys for the cache instance.
        /// </summary>
        /// <typeparam name="T">The type of cache. Must implement <see cref="ICalraraCache"/>.</typeparam>
        /// <param name="cache">The cache to use</param>
        /// <param name="prefix">The prefix that should be used when creating keys.</param>
        /// <param name="delimiter">The delimiter to use when creating keys. Defaults to underscore: _</param>
        public static ICalraraCacheWithKeyHelper<T> AddKeyHelper<T>(this T cache, string prefix, char delimiter = '_') where T : ICalraraCache
        {
            return new CacheKeyCreator<T>(prefix, delimiter, cache);
        }

        /// <summary>
        /// Gets a <see cref="ICalraraCacheWithKeyHelper{T}"/> using the type of <typeparamref name="PrefixWithType"/> as the prefix and <paramref name="delimiter"/> to create keys for the cache instance.
        /// </summary>
        /// <typeparam name="T">The type of cache. Must implement <see cref="ICalraraCache"/>.</typeparam>
        /// <typeparam name="PrefixWithType">The type to use when creating prefix.</typeparam>
        /// <param name="cache">The cache to use</param>
        /// <param name="prefix">Not used; the full name of <typeparamref name="PrefixWithType"/> is used as the prefix.</param>
        /// <param name="delimiter">The delimiter to use when creating keys. Defaults to underscore: _</param>
        public static ICalraraCacheWithKeyHelper<T> AddKeyHelper<T, PrefixWithType>(this T cache, PrefixWithType prefix, char delimiter = '_') where T : ICalraraCache
        {
            // Only the generic type argument feeds the prefix; the passed value, even null, is
            // ignored. A nested or generic type's full name keeps its '+' or backtick, and
            // FullName can be null, in which case keys carry no prefix.
            return new CacheKeyCreator<T>(typeof(PrefixWithType).FullName, delimiter, cache);
        }

        private class CacheKeyCreator<T> : ICalraraCacheWithKeyHelper<T> where T : ICalraraCache
        {
            private string Prefix { get; set; }
            private char Delimiter { get; set; }

            public T Instance { get; }
            public CacheKeyCreator(string prefix, char delimiter, T cache)
            {
                Prefix = prefix;
                Delimiter = delimiter;
                Instance = cache;
            }

            public string CreateKey(params string[] keyParts)
            {
                var stringBuilder = new StringBuilder();
                // An empty or null prefix adds no leading delimiter.
                if (!string.IsNullOrEmpty(Prefix))
                {
                    stringBuilder.Append(Prefix);
                    stringBuilder.Append(Delimiter);
                }
                // With no prefix and null or no parts the key is an empty string; with only a
                // prefix it ends in a trailing delimiter, as in "Users_".
                if (keyParts != null)
                {
                    for (var i = 0; i < keyParts.Length; i++)
                    {
                        // A null or empty part still gets its delimiter, so parts null and "a"
                        // give "_a" without a prefix, and keys with empty parts stay distinct by
                        // position.
                        stringBuilder.Append(keyParts[i]);
                        // The delimiter goes only between parts, never after the last, so prefix
                        // "Users" with parts "42" and "name" gives "Users_42_name".
                        if (i < keyParts.Length - 1)
                        {
                            stringBuilder.Append(Delimiter);
                        }
                    }
                }
                return stringBuilder.ToString();
            }
        }
    }
}
