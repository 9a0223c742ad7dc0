/*
 * Reads the whole body as a string and deserializes it with Newtonsoft.Json; a null string yields
 * default(T).
 */
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace System.Net.Http
{
    public static class HttpContentExtensions
    {
        public static async ValueTask<T> ReadAsJsonAsync<T>(this HttpContent content)
        {
            var json = await content.ReadAsStringAsync();

            if (json.IsNull())
            {
                return default;
            }

            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
