/*
 * Wraps asynchronous calls so that any exception is logged with a caller-supplied message before
 * control leaves. The plain variants rethrow a new Exception that carries only that message. The
 * Api variants swallow the exception and return a ServerError ApiResponse, built by ApiUtils, with
 * the same message.
 */
using Microsoft.Extensions.Logging;
using Calrara.Fx.Models.Shared;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Utilities
{
    public static class HttpUtils
    {
        public static async ValueTask<T> EnsureErrorLogged<T>(ILogger logger, string message, Func<ValueTask<T>> func)
        {
            try
            {
                return await func();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, message);
                // The new exception has no inner exception, so its caller sees only the message;
                // the original type and stack trace reach only the log entry.
                throw new Exception(message);
            }
        }

        public static async ValueTask EnsureErrorLogged(ILogger logger, string message, Func<ValueTask> func)
        {
            try
            {
                await func();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, message);
                throw new Exception(message);
            }
        }

        public static async ValueTask<ApiResponse<T>> EnsureApiErrorLogged<T>(this ILogger logger, string message, Func<ValueTask<ApiResponse<T>>> func)
        {
            try
            {
                return await func();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, message);
                // Catches every exception type, cancellations included, and turns it into a failed
                // response, so callers must check Success instead of catching.
                return ApiUtils.CreateErrorResponse<T>(message, ApiResponseCodes.ServerError);
            }
        }

        public static async ValueTask<ApiResponse> EnsureApiErrorLogged(this ILogger logger, string message, Func<ValueTask<ApiResponse>> func)
        {
            try
            {
                return await func();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, message);
                return ApiUtils.CreateErrorResponse(message, ApiResponseCodes.ServerError);
            }
        }
    }
}
