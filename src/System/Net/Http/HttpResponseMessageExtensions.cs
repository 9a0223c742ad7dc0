/*
 * Turns HTTP responses into results or exceptions. ValidateAsync is the base check: a non-success
 * status throws, and the typed and string variants read the body only after that check passes. The
 * ApiResponse variants go through ValidateAsApiResponseInternalAsync, which deserializes the body
 * as an ApiResponse envelope, rejects a null result and then calls EnsureSuccessCode on it, so
 * both the HTTP status and the envelope are checked. CallerMemberName fills in the calling
 * member's name, which is passed down and appears in every error message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Calrara.Fx.Models.Shared;

namespace System.Net.Http
{
    public static class HttpResponseMessageExtensions
    {
        public static async ValueTask<T> ValidateAsync<T>(this HttpResponseMessage response, [CallerMemberName] string methodName = null)
        {
            await response.ValidateAsync(methodName);

            return await response.Content.ReadAsJsonAsync<T>();
        }

        public static async ValueTask<string> ValidateAndGetResponseAsStringAsync(this HttpResponseMessage response, [CallerMemberName] string methodName = null)
        {
            await response.ValidateAsync(methodName);
            return await response.Content.ReadAsStringAsync();
        }

        public static async ValueTask ValidateAsync(this HttpResponseMessage response,
            [CallerMemberName] string methodName = null)
        {
            if (!response.IsSuccessStatusCode)
            {
                // For example, a 404 with reason phrase "Not Found" from a caller named GetUser
                // gives "Error occurred in GetUser - the response from server was: 404 - Not
                // Found".
                var errorMessage = $"Error occurred in {methodName} - the response from server was: {(int)response.StatusCode}";

                if (response.ReasonPhrase.IsNotNull())
                    errorMessage += " - " + response.ReasonPhrase;

                // 401 and 403 throw before the body is read, so their messages never include the
                // body.
                if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
                    throw new UnauthorizedAccessException(errorMessage);

                var json = await response.Content.ReadAsStringAsync();

                // Only a non-blank body is appended, as " - body: " followed by the raw text.
                if (!String.IsNullOrWhiteSpace(json))
                    errorMessage += " - body: " + json;

                // 404 becomes KeyNotFoundException; any other failure status becomes a plain
                // Exception.
                if (response.StatusCode == HttpStatusCode.NotFound)
                    throw new KeyNotFoundException(errorMessage);

                throw new Exception(errorMessage);
            }
        }

        public static async ValueTask<T> ValidateAsApiResponseAsync<T>(this HttpResponseMessage response, [CallerMemberName] string methodName = null)
        {
            var result = await response.ValidateAsApiResponseInternalAsync<ApiResponse<T>>(methodName);
            // Returns only Data, since the envelope itself has already been checked.
            return result.Data;
        }

        public static async ValueTask ValidateAsApiResponseAsync(this HttpResponseMessage response, [CallerMemberName] string methodName = null)
        {
            await response.ValidateAsApiResponseInternalAsync<ApiResponse>(methodName);
        }

        public static async ValueTask<ApiResponse<T>> ValidateAndGetApiResponseAsync<T>(this HttpResponseMessage response, [CallerMemberName] string method = null)
        {
            return await response.ValidateAsApiResponseInternalAsync<ApiResponse<T>>(method);
        }

        public static async ValueTask<ApiResponse> ValidateAndGetApiResponseAsync(this HttpResponseMessage response, [CallerMemberName] string methodName = null)
        {
            return await response.ValidateAsApiResponseInternalAsync<ApiResponse>(methodName);
        }

        private static async ValueTask<T> ValidateAsApiResponseInternalAsync<T>(this HttpResponseMessage response, string methodName = null) where T : ApiResponse
        {
            var result = await response.ValidateAsync<T>(methodName);

            // A body that deserializes to null, such as the JSON literal null, is treated as an
            // empty response.
            if (result.IsNull())
                throw new Exception("Error occurred in " + methodName + " - the response from server was empty");

            result.EnsureSuccessCode(methodName);

            return result;
        }
    }
}
