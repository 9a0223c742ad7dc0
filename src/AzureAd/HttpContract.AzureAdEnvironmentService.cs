using System.Threading.Tasks;
using Calrara.Fx.Models.AzureAd;
using Calrara.Fx.Models.Shared;

namespace Calrara.Fx.AzureAd
{
    /// <summary>
    /// Only a namespace for nested contracts; the private constructor keeps it from being created.
    /// </summary>
    public sealed class HttpContract
    {
        private HttpContract()
        {
        }

        /// <summary>
        /// Http contract for the azure ad environment service.
        /// </summary>
        public class AzureAdEnvironmentService
        {
            /// <summary>
            /// Client and server both implement this shape so the routes below stay paired with its
            /// methods.
            /// </summary>
            public interface Interface
            {
                /// <summary>
                /// Gets the AzureAd environment.
                /// </summary>
                ValueTask<ApiResponse<AzureAdEnvironment>> GetAsync();
            }

            /// <summary>
            /// Azure environment service routes
            /// </summary>
            public static class Routes
            {
                /// <summary>
                /// Every route below is built from this base, so changing it moves all azure ad
                /// environment endpoints together.
                /// </summary>
                public const string BaseRoute = "api/azureadenvironment";
                /// <summary>
                /// Get.
                /// </summary>
                public const string GetAsync = BaseRoute;
                /// <summary>
                /// Validate azure environment
                /// </summary>
                public const string ValidateAzureAdPermissionsSynced = $"{BaseRoute}/validate/azureadpermissionssynced";

                /// <summary>
                /// Sync azure ad permissions
                /// </summary>
                public const string SyncAzureAdPermissions = $"{BaseRoute}/sync/azureadpermissions";
            }
        }
    }
}
