using System.Collections.Generic;

using FxModels = Calrara.Fx.Models.Security;
using FxUtils = Calrara.Fx.Utilities;
using System.Threading.Tasks;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Models.Identities;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// This class contains a definition of a service interface with a HTTP verb and route for each method hosted by the <br/>
    /// Security API
    /// </summary>
    public sealed partial class HttpContract
    {
        /// <summary>
        /// The private constructor stops instances from being created; the class only groups nested
        /// route and interface definitions.
        /// </summary>
        private HttpContract() { }
        /// <summary>
        /// This class contains a definition of a service interface with an HTTP verb and route for each method hosted by the <br/>
        /// Security API
        /// </summary>
        public partial class SecurityService
        {
            /// <summary>
            /// Defines the service routes
            /// </summary>
            public static class Routes
            {
                /// <summary>
                /// Defines the base route
                /// </summary>
                public const string BaseRoute = "api/security";
                /// <summary>
                /// Defines the api route for getting all api roles.
                /// Methods: GET
                /// </summary>
                public const string GetApiRoles = "api/security/apiroles";
                /// <summary>
                /// Defines the api route for getting all roles.
                /// Methods: GET
                /// </summary>
                public const string GetAllRoles = "api/security/roles";
                /// <summary>
                /// Defines the api route for flushing all role definition caches.
                /// Methods: GET
                /// </summary>
                public const string FlushRoleDefinitionsCache = "api/security/caching/roledefinitions/flush";
                /// <summary>
                /// Defines the api route for getting role permission bindings.
                /// Methods: GET
                /// </summary>
                public const string GetRolePermissionBindings = "api/security/roles/bindings";
                /// <summary>
                /// Defines the api route for getting permission bindings based on optional filters.
                /// Methods: GET
                /// </summary>
                public const string GetPermissionBindings = "api/security/query/bindings";
                /// <summary>
                /// Defines the api route for getting all related group identities.
                /// Methods: GET
                /// </summary>
                public const string GetAllRelatedGroupIdentities = "api/security/permissions/groupidentities";
                /// <summary>
                /// Defines the api route for adding or updating permissions by the current identity.
                /// </summary>
                public const string AddOrUpdatePermissionsByCurrentIdentity = "api/security/roles/permissionsettings";
                /// <summary>
                /// Defines the api route for adding or updating permissions.
                /// </summary>
                public const string AddOrUpdatePermissions = "api/security/permissions";
                /// <summary>
                /// Defines the api route for updating permission state.
                /// </summary>
                public const string UpdatePermissionState = "api/security/permissionstate";
                /// <summary>
                /// Defines the api route for mapping permission inheritance.
                /// Methods: GET
                /// </summary>
                public const string MapPermissionInheritance = "api/security/permissions/mapinheritance";
                /// <summary>
                /// Defines the api route for unmapping permission inheritance.
                /// Methods: GET
                /// </summary>
                public const string UnmapPermissionInheritance = "api/security/permissions/unmapinheritance";
                /// <summary>
                /// Defines the api route for getting all identity permission bindings.
                /// Methods: GET
                /// </summary>
                public const string GetIdentityPermissions = "api/security/permissions";
                /// <summary>
                /// Defines the api route for getting context based identity permission bindings.
                /// Methods: GET
                /// </summary>
                public const string GetIdentityContextPermissionBindings = "api/security/me/context/bindings";
                /// <summary>
                /// Defines the api route for flushing all permissin binding caches.
                /// Methods: GET
                /// </summary>
                public const string FlushPermissionBindingsCache = "api/security/caching/permissionbindings/flush";
                /// <summary>
                /// Defines the api route for getting all premission bindings that has AZURE_AD policy group type settings.
                /// Methods: GET
                /// </summary>
                public const string GetTenantRequiredAzureAdPermissions = "api/security/azuread/permissions";

            }
        }
        /// <summary>
        /// Helps as a contract for implementing typed HTTP services for making requests to the PermissionStore controller
        /// </summary>
        public class PermissionStoreHelper
        {
            /// <summary>
            /// Contract for implementing an typed HTTP "Service" for making HTTP requests to the PermissionStore controller
            /// </summary>
            public interface Interface
            {
                /// <summary>
                /// GetAllRoles. Returns all defined roles ( including custom roles. not only api roles ).
                /// </summary>
                /// <returns></returns>
                ValueTask<ApiResponse<IList<FxModels.CalraraRole>>> GetAllRoles();

                /// <summary>
                /// GetPermissionBindings. Get permission bindings based on the optional filter params
                /// </summary>
                /// <param name="queryInput"></param>
                /// <returns></returns>
                ValueTask<ApiResponse<IList<FxModels.PermissionBinding>>> GetPermissionBindings(FxModels.PermissionBindingsQueryInput queryInput);

                /// <summary>
                /// GetAllRelatedGroupIdentities. Returns all the related group identity info for an scope based on the current identity context
                /// </summary>
                /// <returns></returns>
                ValueTask<ApiResponse<IList<GroupIdentity>>> GetAllRelatedGroupIdentities();
            }
        }
        /// <summary>
        /// Helps as a contract for implementing typed HTTP services for making requests with side-effect to the PermissionStore controller
        /// </summary>
        public class PermissionStoreChangedHelper
        {
            /// <summary>
            /// Contract for implementing an typed HTTP "Service" for making HTTP requests with side-effect to the PermissionStore controller
            /// </summary>
            public interface Interface
            {
                /// <summary>
                /// AddOrUpdatePermissions. Handles add/update identity permission bindings. The provided inupt indicates both mandatory and optional params so
                /// the caller may supply which params to update. Any param not suppled will keep defaults when creating new bindings. Class FxModels.PermissionBindingUpdateInput`
                /// </summary>
                /// <param name="updateInput"></param>
                /// <returns></returns>
                ValueTask<ApiResponse<FxModels.PermissionBindingsChangeInfo>> AddOrUpdatePermissions(FxModels.IPermissionBindingsUpdateInput updateInput);

                /// <summary>
                /// UpdatePermissionState. Updates permission state in existing permission bindings
                /// </summary>
                /// <param name="updateInput"></param>
                /// <returns></returns>
                ValueTask<ApiResponse<FxModels.PermissionBindingsChangeInfo>> UpdatePermissionState(FxModels.IPermissionBindingStateUpdateInput updateInput);

                /// <summary>
                /// MapPermissionInheritance. Maps permission inheritance for given scope and role
                /// </summary>
                /// <param name="mappingInput"></param>
                /// <returns></returns>
                ValueTask<ApiResponse<FxModels.PermissionBindingsChangeInfo>> MapPermissionInheritance(FxModels.PermissionInheritanceMappingInput mappingInput);

                /// <summary>
                /// UnmapPermissionInheritance. Unmaps permission inheritance for given scope and role
                /// </summary>
                /// <param name="mappingInput"></param>
                /// <returns></returns>
                ValueTask<ApiResponse<FxModels.PermissionBindingsChangeInfo>> UnmapPermissionInheritance(FxModels.PermissionInheritanceMappingInput mappingInput);

                /// <summary>
                /// AddOrUpdatePermissionsByCurrentIdentity. Handles add/update identity permission bindings by current identity. The provided inupt indicates both mandatory and optional params so
                /// the caller may supply which params to update. Any param not suppled will keep defaults when creating new bindings. Class FxModels.RolePermissionSettingWithContextParam`
                /// </summary>
                /// <param name="permissionSettingsWithContext"></param>
                /// <returns></returns>
                ValueTask<ApiResponse<FxModels.PermissionBindingsChangeInfo>> AddOrUpdatePermissionsByCurrentIdentity(FxModels.RolePermissionSettingWithContextParam permissionSettingsWithContext);
            }
        }
    }
}
