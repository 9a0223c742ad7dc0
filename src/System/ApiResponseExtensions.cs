/*
 * Wraps any value, null included, as the Data of a new ApiResponse.
 */
using Calrara.Fx.Models.Shared;

namespace System
{
    public static class ApiResponseExtensions
    {
        public static ApiResponse<T> AsApiResponse<T>(this T result)
        {
            return new ApiResponse<T>
            {
                Data = result
            };
        }
    }
}
