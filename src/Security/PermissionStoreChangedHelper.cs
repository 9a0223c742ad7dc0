/*
 * Sends permission-store changes to the security service over HTTP. The outer class implements
 * both helper interfaces. Its constructor wraps the injected configured client in a private nested
 * client. Each public method awaits the matching nested call and returns only the Data of the
 * ApiResponse it gets back. The nested client posts the input as JSON to a route from
 * HttpContract.SecurityService.Routes and passes the HTTP response to
 * ValidateAndGetApiResponseAsync, typed as PermissionBindingsChangeInfo. The only state held is
 * the wrapped client, so the calls need no particular order.
 */
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.Shared;

namespace Calrara.Fx.Security;

/// <summary>
/// Permission Store Changed Helper 
/// </summary>
internal class PermissionStoreChangedHelper : IPermissionStoreChangedHelperOverHttp, IPermissionStoreChangedHelper
{
    /// <summary>
    /// Built once in the constructor and shared by all five public methods, so every call goes
    /// through the same configured client.
    /// </summary>
    private PermissionStoreChangedHelperOverHttp PermissionStoreChangedHelperHttpClient { get; }
    public PermissionStoreChangedHelper(IConfiguredHttpClient<CalraraServiceApi> calraraService)
    {
        PermissionStoreChangedHelperHttpClient = new PermissionStoreChangedHelperOverHttp(calraraService);
    }
    /// <summary>
    /// add or update permissions 
    /// </summary>
    /// <param name="updateInput"></param>
    /// <returns></returns>
    public async ValueTask<PermissionBindingsChangeInfo> AddOrUpdatePermissionsAsync(IPermissionBindingsUpdateInput updateInput)
    {
        // Unwraps the response envelope: callers receive only Data, and no other member of the
        // ApiResponse is passed on by this method.
        return (await PermissionStoreChangedHelperHttpClient.AddOrUpdatePermissions(updateInput)).Data;
    }
    /// <summary>
    /// update permission state
    /// </summary>
    /// <param name="updateInput"></param>
    /// <returns></returns>
    public async ValueTask<PermissionBindingsChangeInfo> UpdatePermissionStateAsync(IPermissionBindingStateUpdateInput updateInput)
    {
        return (await PermissionStoreChangedHelperHttpClient.UpdatePermissionState(updateInput)).Data;
    }
    /// <summary>
    /// this method map permission inheritance to target from source
    /// </summary>
    /// <param name="mappingInput"></param>
    /// <returns></returns>
    public async ValueTask<PermissionBindingsChangeInfo> MapPermissionInheritanceAsync(PermissionInheritanceMappingInput mappingInput)
    {
        return (await PermissionStoreChangedHelperHttpClient.MapPermissionInheritance(mappingInput)).Data;
    }
    /// <summary>
    /// this method unmap permission inheritance to target from source
    /// </summary>
    /// <param name="mappingInput"></param>
    /// <returns></returns>
    public async ValueTask<PermissionBindingsChangeInfo> UnmapPermissionInheritanceAsync(PermissionInheritanceMappingInput mappingInput)
    {
        return (await PermissionStoreChangedHelperHttpClient.UnmapPermissionInheritance(mappingInput)).Data;
    }
    /// <summary>
    /// this method add or update permissions by current identity
    /// </summary>
    /// <param name="permissionSettingsWithContext"></param>
    /// <param name="roleResources"></param>
    /// <returns></returns>
    public async ValueTask<PermissionBindingsChangeInfo> AddOrUpdatePermissionsByCurrentIdentityAsync(RolePermissionSettingWithContextParam permissionSettingsWithContext, Dictionary<Guid, RoleEvaluationResult> roleResources)
    {
        // Goes through the one nested call that posts via RunAsCurrentUser(true); the other four
        // public methods post with the client as injected.
        return (await PermissionStoreChangedHelperHttpClient.AddOrUpdatePermissionsByCurrentIdentity(permissionSettingsWithContext)).Data;
    }
    /// <summary>
    /// this class used for perform add or update permission store over http client
    /// </summary>
    private class PermissionStoreChangedHelperOverHttp : HttpContract.PermissionStoreChangedHelper.Interface
    {
        /// <summary>
        /// Holds the injected client, which is the same instance the outer constructor received.
        /// </summary>
        private IConfiguredHttpClient<CalraraServiceApi> ConfiguredHttpClient { get; }
        public PermissionStoreChangedHelperOverHttp(IConfiguredHttpClient<CalraraServiceApi> configuredHttpClient)
        {
            ConfiguredHttpClient = configuredHttpClient;
        }

        public async ValueTask<ApiResponse<PermissionBindingsChangeInfo>> AddOrUpdatePermissions(IPermissionBindingsUpdateInput updateInput)
        {
            // There are two awaits: the first waits for the POST to return an HTTP response, and
            // the second waits for ValidateAndGetApiResponseAsync to read that response into an
            // ApiResponse of PermissionBindingsChangeInfo; nameof supplies the literal operation
            // name "AddOrUpdatePermissions" to that helper.
            return await (await ConfiguredHttpClient.PostAsJsonAsync<IPermissionBindingsUpdateInput>(HttpContract.SecurityService.Routes.AddOrUpdatePermissions, updateInput)).ValidateAndGetApiResponseAsync<PermissionBindingsChangeInfo>(nameof(AddOrUpdatePermissions));
        }

        public async ValueTask<ApiResponse<PermissionBindingsChangeInfo>> AddOrUpdatePermissionsByCurrentIdentity(RolePermissionSettingWithContextParam permissionSettingsWithContext)
        {
            // Calls RunAsCurrentUser(true) on the client before posting, which sets this call
            // apart from the other four; the result is validated and read the same way as the
            // rest.
            return await (await ConfiguredHttpClient.RunAsCurrentUser(true).PostAsJsonAsync<RolePermissionSettingWithContextParam>(HttpContract.SecurityService.Routes.AddOrUpdatePermissionsByCurrentIdentity, permissionSettingsWithContext)).ValidateAndGetApiResponseAsync<PermissionBindingsChangeInfo>(nameof(AddOrUpdatePermissionsByCurrentIdentity));

        }
        public async ValueTask<ApiResponse<PermissionBindingsChangeInfo>> UpdatePermissionState(IPermissionBindingStateUpdateInput updateInput)
        {
            // Follows the same post-then-validate pattern as AddOrUpdatePermissions, with its own
            // route and a state-update input type.
            return await (await ConfiguredHttpClient.PostAsJsonAsync<IPermissionBindingStateUpdateInput>(HttpContract.SecurityService.Routes.UpdatePermissionState, updateInput)).ValidateAndGetApiResponseAsync<PermissionBindingsChangeInfo>(nameof(UpdatePermissionState));
        }

        public async ValueTask<ApiResponse<PermissionBindingsChangeInfo>> MapPermissionInheritance(PermissionInheritanceMappingInput mappingInput)
        {
            // Map and unmap post the same PermissionInheritanceMappingInput type and differ only
            // in route and operation name, so mixing up the two routes would reverse the effect
            // without any type error.
            return await (await ConfiguredHttpClient.PostAsJsonAsync<PermissionInheritanceMappingInput>(HttpContract.SecurityService.Routes.MapPermissionInheritance, mappingInput)).ValidateAndGetApiResponseAsync<PermissionBindingsChangeInfo>(nameof(MapPermissionInheritance));
        }
        public async ValueTask<ApiResponse<PermissionBindingsChangeInfo>> UnmapPermissionInheritance(PermissionInheritanceMappingInput mappingInput)
        {
            return await (await ConfiguredHttpClient.PostAsJsonAsync<PermissionInheritanceMappingInput>(HttpContract.SecurityService.Routes.UnmapPermissionInheritance, mappingInput)).ValidateAndGetApiResponseAsync<PermissionBindingsChangeInfo>(nameof(UnmapPermissionInheritance));
        }
    }
}
