using Calrara.Fx.Models.Security.Secrets;
using Calrara.Fx.Models.Shared;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// This class contains a definition of a service interface with a HTTP verb and route for each method hosted by the <br/>
    /// Secrets API
    /// </summary>
    public partial class HttpContract
    {

        /// <summary>
        /// This class contains a definition of a service interface with a HTTP verb and route for each method hosted by the <br/>
        /// Secrets API
        /// </summary>
        public class SecretsService
        {

            /// <summary>
            /// Contract for implementing an typed HTTP "Service" for making HTTP requests to the Secrets controller
            /// </summary>
            public interface Interface
            {
                /// <summary>
                /// GetSecretAsync
                /// </summary>
                /// <param name="key"></param>
                /// <param name="serviceId"></param>
                /// <param name="profileId"></param>
                /// <returns></returns>
                ValueTask<ApiResponse<Secret>> GetSecretAsync(string key, Guid serviceId, Guid? profileId = null);

                /// <summary>
                /// GetSecretExcludeMaskedFieldValuesAsync
                /// </summary>
                /// <param name="key"></param>
                /// <param name="serviceId"></param>
                /// <param name="profileId"></param>
                /// <returns></returns>
                ValueTask<ApiResponse<Secret>> GetSecretExcludeMaskedFieldValuesAsync(string key, Guid serviceId, Guid? profileId = null);

                /// <summary>
                /// SetSecretAsync
                /// </summary>
                /// <param name="secret"></param>
                /// <returns></returns>
                ValueTask<ApiResponse> SetSecretAsync(Secret secret);

                /// <summary>
                /// SetSecretAsync
                /// </summary>
                /// <param name="secret"></param>
                /// <returns></returns>
                ValueTask<ApiResponse> SetSecretAsync(Secret secret, Guid profileId);

                /// <summary>
                /// RemoveSecretAsync
                /// </summary>
                /// <param name="key"></param>
                /// <param name="serviceId"></param>
                /// <param name="profileId"></param>
                /// <returns></returns>
                ValueTask<ApiResponse> RemoveSecretAsync(string key, Guid serviceId, Guid? profileId = null);

            }

            /// <summary>
            /// Defines the service routes
            /// </summary>
            public static class Routes
            {
                /// <summary>
                /// The base route for secrets API.
                /// </summary>
                private const string BaseRoute = "api/secrets";

                /// <summary>
                /// Defines the api route for the Set operation.
                /// Methods: POST or PUT
                /// </summary>
                public const string SetAsync = BaseRoute;

                /// <summary>
                /// Defines the api route for the Set Business Profile operation.
                /// Methods: POST or PUT
                /// </summary>
                public const string SetForBusinessProfileAsync = BaseRoute + "/businessprofile";

                /// <summary>
                /// Defines the api route for the Get operation.
                /// Methods: GET
                /// </summary>
                public const string GetAsync = BaseRoute;

                /// <summary>
                /// Defines the api route for the GetAllWithMaskedAsync operation.
                /// Methods: GET
                /// </summary>
                public const string GetWithMaskedAsync = BaseRoute + "/mask";

                /// <summary>
                /// Defines the api route for the Remove operation.
                /// Methods: DELETE
                /// </summary>
                public const string RemoveAsync = BaseRoute;

            }
        }
    }
}
