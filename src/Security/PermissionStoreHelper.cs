/*
 * Reads roles, permission bindings and related group identities from the security service. The
 * public class wraps the injected configured client in a private nested HTTP client at
 * construction. Each public method awaits one nested call and returns only its Data. The two
 * parameterless reads use GET on fixed routes, while the bindings query is sent as a JSON POST
 * body carrying a PermissionBindingsQueryInput. Every response goes through
 * ValidateAndGetApiResponseAsync, which receives the name of the calling method.
 */
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.Shared;

namespace Calrara.Fx.Security;

internal class PermissionStoreHelper : IPermissionStoreHelper
{
    /// <summary>
    /// Created once per helper and reused by all three read methods.
    /// </summary>
    private PermissionStoreHelperOverHttp PermissionStoreHelperHttpClient { get; }
    public PermissionStoreHelper(IConfiguredHttpClient<CalraraServiceApi> calraraService)
    {
        PermissionStoreHelperHttpClient = new PermissionStoreHelperOverHttp(calraraService);
    }
    public async ValueTask<IList<CalraraRole>> GetAllRolesAsync()
    {
        return (await PermissionStoreHelperHttpClient.GetAllRoles()).Data;
    }
    public async ValueTask<IList<PermissionBinding>> GetPermissionBindingsAsync(PermissionBindingsQueryInput queryInput)
    {
        return (await PermissionStoreHelperHttpClient.GetPermissionBindings(queryInput)).Data;
    }
    public async ValueTask<IList<GroupIdentity>> GetAllRelatedGroupIdentitiesAsync()
    {
        return (await PermissionStoreHelperHttpClient.GetAllRelatedGroupIdentities()).Data;
    }
    private class PermissionStoreHelperOverHttp : HttpContract.PermissionStoreHelper.Interface
    {
        private IConfiguredHttpClient<CalraraServiceApi> ConfiguredHttpClient { get; }
        public PermissionStoreHelperOverHttp(IConfiguredHttpClient<CalraraServiceApi> configuredHttpClient)
        {
            ConfiguredHttpClient = configuredHttpClient;
        }

        public async ValueTask<ApiResponse<IList<CalraraRole>>> GetAllRoles()
        {
            // The first await yields the HTTP response to the GET; the second validates it and
            // reads it into an ApiResponse holding a list of CalraraRole.
            return await (await ConfiguredHttpClient.GetAsync(HttpContract.SecurityService.Routes.GetAllRoles)).ValidateAndGetApiResponseAsync<IList<CalraraRole>>(nameof(GetAllRoles));
        }

        public async ValueTask<ApiResponse<IList<PermissionBinding>>> GetPermissionBindings(PermissionBindingsQueryInput queryInput)
        {
            // This is the only read here that sends a body, so it uses POST with the query
            // serialized as JSON rather than a GET.
            return await (await ConfiguredHttpClient.PostAsJsonAsync<PermissionBindingsQueryInput>(HttpContract.SecurityService.Routes.GetPermissionBindings, queryInput)).ValidateAndGetApiResponseAsync<IList<PermissionBinding>>(nameof(GetPermissionBindings));
        }

        public async ValueTask<ApiResponse<IList<GroupIdentity>>> GetAllRelatedGroupIdentities()
        {
            return await (await ConfiguredHttpClient.GetAsync(HttpContract.SecurityService.Routes.GetAllRelatedGroupIdentities)).ValidateAndGetApiResponseAsync<IList<GroupIdentity>>(nameof(GetAllRelatedGroupIdentities));
        }
    }
}
