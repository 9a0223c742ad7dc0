using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Calrara.Fx.Http.Common.RequestConfiguration
{
    /// <summary>
    /// The headers, query parameters and cookies a request is sent with.
    /// </summary>
    public class HttpRequestConfiguration
    {
        public HttpRequestConfigurationHeaders Headers { get; set; } = new HttpRequestConfigurationHeaders();

        public HttpRequestConfigurationQueryParameters QueryParameters { get; set; } = new HttpRequestConfigurationQueryParameters();

        public HttpRequestConfigurationCookies Cookies { get; set; } = new HttpRequestConfigurationCookies();

        /// <summary>
        /// Adds the other configuration's values; each overWrite flag replaces values of the same
        /// name instead of adding to them.
        /// </summary>
        internal void Add(HttpRequestConfiguration other, bool overWriteHeaders = false, bool overWriteQueryParameters = false, bool overWriteCookies = false)
        {
            Headers.Add(other.Headers, overWriteHeaders);
            QueryParameters.Add(other.QueryParameters, overWriteQueryParameters);
            Cookies.Add(other.Cookies, overWriteCookies);
        }

        /// <summary>
        /// Removes every name the other configuration holds.
        /// </summary>
        internal void Remove(HttpRequestConfiguration other)
        {
            Headers.Remove(other.Headers);
            QueryParameters.Remove(other.QueryParameters);
            Cookies.Remove(other.Cookies);
        }
    }

    /// <summary>
    /// Named values, each name holding one or more values in the order they were added.
    /// </summary>
    public abstract class RequestConfigurationValues : IEnumerable<KeyValuePair<string, List<string>>>
    {
        private readonly Dictionary<string, List<string>> values;

        protected RequestConfigurationValues(IEqualityComparer<string> keyComparer)
        {
            values = new Dictionary<string, List<string>>(keyComparer);
        }

        /// <summary>
        /// The names that hold values.
        /// </summary>
        public IEnumerable<string> Keys => values.Keys;

        /// <summary>
        /// Adds a value to the name; with allowReplace the name's earlier values are dropped first.
        /// </summary>
        public void Add(string key, string value, bool allowReplace = false)
        {
            if (allowReplace || !values.TryGetValue(key, out var list))
                values[key] = list = new List<string>();

            list.Add(value);
        }

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public bool Remove(string key) => values.Remove(key);

        internal void Add(RequestConfigurationValues other, bool overWrite)
        {
            foreach (var (key, list) in other)
            {
                if (overWrite)
                    values.Remove(key);
                foreach (var value in list)
                    Add(key, value);
            }
        }

        internal void Remove(RequestConfigurationValues other)
        {
            foreach (var key in other.Keys)
                values.Remove(key);
        }

        internal void Clear() => values.Clear();

        public IEnumerator<KeyValuePair<string, List<string>>> GetEnumerator() => values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Request headers; names ignore case.
    /// </summary>
    public class HttpRequestConfigurationHeaders : RequestConfigurationValues
    {
        public HttpRequestConfigurationHeaders() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    /// <summary>
    /// Query parameters; names are case-sensitive.
    /// </summary>
    public class HttpRequestConfigurationQueryParameters : RequestConfigurationValues
    {
        public HttpRequestConfigurationQueryParameters() : base(StringComparer.Ordinal)
        {
        }
    }

    /// <summary>
    /// Cookies; names ignore case.
    /// </summary>
    public class HttpRequestConfigurationCookies : RequestConfigurationValues
    {
        public HttpRequestConfigurationCookies() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
