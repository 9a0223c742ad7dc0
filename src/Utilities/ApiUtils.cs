/*
 * Builds the ApiResponse and ApiResponse<T> envelopes that API calls return. Error responses carry
 * a message and a code, with Success set to false. Unauthorized responses fall back to a fixed
 * message, and success responses are bare new instances. The exception overloads map to
 * ServerError and reuse the message overloads. HttpUtils uses these error builders when a wrapped
 * call throws.
 */
using Calrara.Fx.Models.Shared;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Calrara.Fx.Utilities
{
    public class ApiUtils
    {
        /// <summary>
        /// Fallback text for every unauthorized response; the exception overload uses it only when
        /// the exception message is null, empty or whitespace.
        /// </summary>
        const string UnauthorizedMessage = "Unauthorized";

        public static ApiResponse CreateErrorResponse(string message, ApiResponseCodes status)
        {
            return new ApiResponse()
            {
                ErrorMessage = message,
                Success = false,
                ResponseCode = status
            };
        }

        /// <summary>
        /// Any exception becomes ServerError, with its Message as ErrorMessage; passing a null
        /// exception throws NullReferenceException here.
        /// </summary>
        public static ApiResponse CreateErrorResponse(Exception exception)
        {
            return CreateErrorResponse(exception.Message, ApiResponseCodes.ServerError);
        }

        public static ApiResponse<T> CreateErrorResponse<T>(string message, ApiResponseCodes status)
        {
            return new ApiResponse<T>()
            {
                ErrorMessage = message,
                Success = false,
                ResponseCode = status
            };
        }

        public static ApiResponse CreateUnauthorizedResponse()
        {
            return new ApiResponse()
            {
                ErrorMessage = UnauthorizedMessage,
                Success = false,
                ResponseCode = ApiResponseCodes.UnAuthorized
            };
        }

        public static ApiResponse<T> CreateUnauthorizedResponse<T>()
        {
            return new ApiResponse<T>()
            {
                ErrorMessage = UnauthorizedMessage,
                Success = false,
                ResponseCode = ApiResponseCodes.UnAuthorized
            };
        }

        public static ApiResponse<T> CreateUnauthorizedResponse<T>(UnauthorizedAccessException exception)
        {
            return new ApiResponse<T>()
            {
                ErrorMessage = string.IsNullOrWhiteSpace(exception.Message) ? UnauthorizedMessage : exception.Message,
                Success = false,
                ResponseCode = ApiResponseCodes.UnAuthorized
            };
        }

        public static ApiResponse<T> CreateErrorResponse<T>(Exception exception)
        {
            return CreateErrorResponse<T>(exception.Message, ApiResponseCodes.ServerError);
        }

        /// <summary>
        /// Only Data is set, so Success and ResponseCode keep whatever ApiResponse&lt;T&gt;
        /// initializes them to; passing null gives a success envelope with null Data.
        /// </summary>
        public static ApiResponse<T> CreateSuccessResponse<T>(T Response)
        {
            return new ApiResponse<T>()
            {
                Data = Response
            };
        }

        public static ApiResponse CreateSuccessResponse()
        {
            return new ApiResponse();
        }
    }
}
