/*
 * Appends a fixed product value to the User-Agent header; TryParseAdd returns false instead of
 * throwing.
 */
using System.Net.Http.Headers;

namespace System.Net.Http.Headers
{
    public static class HttpRequestHeadersExtensions
    {
        public static void AddCalraraUserAgent(this HttpRequestHeaders headers)
        {
            headers.UserAgent.TryParseAdd("ISV|DradaVia|Calrara/1.0");
        }
    }
}
