using System;

namespace Calrara.Fx.Models.Shared
{
    /// <summary>
    /// The envelope every platform API call answers with. A new instance is a success.
    /// </summary>
    public class ApiResponse
    {
        /// <summary>
        /// False when the call failed; ErrorMessage and ResponseCode then tell why.
        /// </summary>
        public bool Success { get; set; } = true;

        /// <summary>
        /// The reason of a failure, null on success.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// The kind of result.
        /// </summary>
        public ApiResponseCodes ResponseCode { get; set; } = ApiResponseCodes.Success;

        /// <summary>
        /// Throws when the response is not successful: UnauthorizedAccessException for
        /// UnAuthorized, a plain Exception otherwise.
        /// </summary>
        public void EnsureSuccessCode(string methodName = null)
        {
            if (Success)
                return;

            var message = $"Error occurred in {methodName} - {ResponseCode}: {ErrorMessage}";
            if (ResponseCode == ApiResponseCodes.UnAuthorized)
                throw new UnauthorizedAccessException(message);

            throw new Exception(message);
        }
    }

    /// <summary>
    /// An envelope that carries a value.
    /// </summary>
    public class ApiResponse<T> : ApiResponse
    {
        /// <summary>
        /// The value the call returned.
        /// </summary>
        public T Data { get; set; }
    }

    /// <summary>
    /// Result codes of an <see cref="ApiResponse"/>.
    /// </summary>
    public enum ApiResponseCodes
    {
        /// <summary>
        /// The call succeeded.
        /// </summary>
        Success = 0,
        /// <summary>
        /// The server failed to handle the call.
        /// </summary>
        ServerError = 1,
        /// <summary>
        /// The caller is not allowed to make the call.
        /// </summary>
        UnAuthorized = 2
    }
}
