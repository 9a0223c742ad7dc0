/*
 * Answers identity and group questions for the rest of the framework by forwarding nearly every
 * call to a private nested HTTP wrapper, which sends one request to a fixed "api/identity/..."
 * route on the configured service client and returns the unwrapped ApiResponse. The outer class
 * mostly reshapes arguments, turning enumerables into arrays and identities into uid strings, and
 * hands back response.Data. Two methods diverge from that pattern: the single-group member lookup
 * falls back to an empty result, and the rule-set lookup skips the request on empty input. The two
 * UI-language calls also clear the cached identity held by the base class's cache handler.
 * Property bags come from a separate injected service and involve no HTTP call here.
 */
namespace Calrara.Fx.Identities;

using Calrara.Fx.Constants;
using Calrara.Fx.Contexts;
using Calrara.Fx.Http.Helpers;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Identities.PropertyBag;
using Calrara.Fx.Models.Properties.Definitions;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.ServicePropertyBag;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

/// <summary>
/// Keeps no state of its own beyond the HTTP wrapper and the property bag service. The cache
/// handler and context live in the base class and reach it through the base constructor.
/// </summary>
internal class IdentityService : IdentityServiceBase, IIdentityService
{
    /// <summary>
    /// Builds the HTTP wrapper itself from the injected configured client, because the wrapper is a
    /// private nested type that cannot be injected.
    /// </summary>
    public IdentityService(
        IConfiguredHttpClient<CalraraServiceApi> configuredHttpClient,
        UserIdentityPropertyBagService userIdentityPropertyBagService,
        ICalraraContext calraraContext,
        IIdentityCacheHandler identityCacheHandler) : base(identityCacheHandler, calraraContext)
    {
        // One wrapper per service instance, and every request made through it shares the same
        // configured client.
        this.IdentityServiceOverHttp = new CalraraIdentityServiceOverHttp(configuredHttpClient);
        this.UserIdentityPropertyBagService = userIdentityPropertyBagService;
    }

    private CalraraIdentityServiceOverHttp IdentityServiceOverHttp { get; }
    private UserIdentityPropertyBagService UserIdentityPropertyBagService { get; }

    /// <inheritdoc />
    public async Task<GroupMembers> GetGroupMembersAsync(GroupIdentity groupIdentity)
    {
        // Reuses the batch call with a one-element list, so a single lookup is still one POST to
        // getgroupsmembers and gets that route's 10-minute cache lifetime.
        var result = await this.GetGroupsMembersAsync(new List<GroupIdentity> { groupIdentity });

        // When the returned dictionary has no entry for the requested group, the method returns a
        // GroupMembers with zero identities and zero groups instead of throwing a
        // KeyNotFoundException.
        if (result.ContainsKey(groupIdentity))
        {
            return result[groupIdentity];
        }
        else
        {
            return new GroupMembers(new List<AuthenticatableIdentity>(), new List<GroupIdentity>());
        }
    }

    /// <inheritdoc />
    public async Task<IDictionary<GroupIdentity, GroupMembers>> GetGroupsMembersAsync(IEnumerable<GroupIdentity> groupIdentities)
    {
        // ToArray enumerates the input once before sending. The array is serialized as the JSON
        // body, so an empty input still sends an empty array.
        var response = await this.IdentityServiceOverHttp.GetGroupsMembersAsync(groupIdentities.ToArray());
        return response.Data;
    }

    /// <summary>
    /// includeTransitiveUsers defaults to true here and again in the wrapper. Callers that omit it
    /// therefore get transitive users.
    /// </summary>
    public async Task<IDictionary<GroupIdentity, IList<UserIdentity>>> GetGroupsUsersAsync(IEnumerable<GroupIdentity> groupIdentities, bool includeTransitiveUsers = true)
    {
        // The flag travels as a query string produced by bool.ToString ("True" or "False"), while
        // the group identities go in the POST body.
        var response = await this.IdentityServiceOverHttp.GetGroupsUsersAsync(groupIdentities.ToArray(), includeTransitiveUsers);
        return response.Data;
    }

    /// <inheritdoc />
    public async Task<IList<GroupIdentity>> GetUserGroupsAsync(UserIdentity userIdentity, bool includeTransitiveGroups)
    {
        // userIdentity.ToString() supplies the value of the userIdentityUid query parameter.
        // Callers must pass includeTransitiveGroups explicitly, so the wrapper's default of false
        // is never relied on from here.
        var response = await this.IdentityServiceOverHttp.GetUserGroupsAsync(userIdentity.ToString(), includeTransitiveGroups);
        return response.Data;
    }

    public async Task<IDictionary<GroupIdentity, bool>> CheckUserMemberOfGroupsAsync(UserIdentity userIdentity, IEnumerable<GroupIdentity> groupIdentities)
    {
        // Splits the inputs across the request: the user uid goes in the query string and the
        // group identities form the JSON body.
        var response = await this.IdentityServiceOverHttp.CheckUserMemberOfGroupsAsync(userIdentity.ToString(), groupIdentities.ToArray());
        return response.Data;
    }

    /// <inheritdoc />
    public async Task<IList<DynamicGroupIdentity>> GetUserDynamicGroupsAsync(UserIdentity userIdentity)
    {
        // The user is identified only by its ToString value, sent as the userIdentityUid query
        // parameter of a GET.
        var response = await this.IdentityServiceOverHttp.GetUserDynamicGroupsAsync(userIdentity.ToString());
        return response.Data;
    }

    /// <inheritdoc />
    public async Task<IList<DynamicGroupIdentity>> GetAnonymousDynamicGroupsAsync(AnonymousIdentity anonymousIdentity)
    {
        // Same shape as the user variant, but the uid goes in an anonymousIdentityUid query
        // parameter and the request hits a separate route.
        var response = await this.IdentityServiceOverHttp.GetAnonymousDynamicGroupsAsync(anonymousIdentity.ToString());
        return response.Data;
    }

    /// <inheritdoc />
    public async Task<IDictionary<DynamicGroupIdentity, DynamicGroupRuleSet>> GetDynamicGroupWithRuleSetAsync(params DynamicGroupIdentity[] dynamicGroupIdentities)
    {
        // Allocated up front so the short-circuit below can return a non-null, empty dictionary.
        var result = new Dictionary<DynamicGroupIdentity, DynamicGroupRuleSet>();
        // A null array, for example from an explicit null argument to the params parameter, or a
        // zero-length one returns the empty dictionary without any HTTP request. This guard exists
        // only for rule sets; the other batch methods send empty inputs to the server.
        if (dynamicGroupIdentities == null || dynamicGroupIdentities.Length == 0)
        {
            return result;
        }
        // The params array is passed through as is, without ToArray, and becomes the JSON body.
        var response = await this.IdentityServiceOverHttp.GetDynamicGroupWithRuleSetAsync(dynamicGroupIdentities);
        return response.Data;
    }

    /// <inheritdoc />
    public async Task<IDictionary<string, Identity>> GetIdentityWithOldIdentifiersAsync(IEnumerable<string> loginNames)
    {
        // The login names are materialized to an array and posted as the body. The result is keyed
        // by the strings the server returns.
        var response = await this.IdentityServiceOverHttp.GetIdentityWithOldIdentifiersAsync(loginNames.ToArray());
        return response.Data;
    }

    public async Task<IDictionary<string, Identity>> GetIdentitiesWithProviderIdentitiesAsync(Guid providerId, params string[] providerIdentities)
    {
        // providerId travels in the query string through Guid.ToString, and the identities travel
        // in the body. Zero provider identities still produce a request with an empty array.
        var response = await this.IdentityServiceOverHttp.GetIdentitiesWithProviderIdentitiesAsync(providerId, providerIdentities);
        return response.Data;
    }

    /// <summary>
    /// Posts the whole query object as JSON and returns the server's ItemQueryResult unchanged.
    /// </summary>
    public async Task<ItemQueryResult<IResolvedIdentity>> QueryAsync(IdentityQuery query)
    {
        var response = await this.IdentityServiceOverHttp.QueryAsync(query);
        return response.Data;
    }

    /// <summary>
    /// Same as QueryAsync, but posts to the users-only query route.
    /// </summary>
    public async Task<ItemQueryResult<IResolvedIdentity>> QueryUsersAsync(UserIdentityQuery query)
    {
        var response = await this.IdentityServiceOverHttp.QueryUsersAsync(query);
        return response.Data;
    }

    /// <summary>
    /// Overrides a base-class member. Unlike the other batch methods, the enumerable is passed
    /// straight to the wrapper without ToArray, so it is enumerated during JSON serialization.
    /// </summary>
    public override async Task<IDictionary<string, ResolvedUserIdentity>> ResolveUserIdentitiesWithUsernamesAsync(IEnumerable<string> usernames)
    {
        var response = await this.IdentityServiceOverHttp.ResolveUserIdentitiesWithUsernamesAsync(usernames);
        return response.Data;
    }
    
    /// <inheritdoc />
    public ICalraraPropertyBag<UserPropertyBagModel> GetUserPropertyBag(UserIdentity userIdentity)
    {
        // Purely local: the property bag service builds the bag, and no request is made here.
        return this.UserIdentityPropertyBagService.GetPropertyBag(userIdentity);
    }

    /// <inheritdoc />
    protected override async Task<IDictionary<Identity, IResolvedIdentity>> ResolveIdentitiesInternalAsync(IEnumerable<Identity> identities)
    {
        // Implements the base class's resolution hook. The base decides when to call it, and this
        // method only performs the HTTP round trip for the identities it is given.
        var response = await this.IdentityServiceOverHttp.ResolveIdentitiesAsync(identities.ToArray());
        return response.Data;
    }

    public async Task<IDictionary<string, ResolvedUserIdentity>> ResolveUserIdentitiesWithEmailsAsync(IEnumerable<string> emails)
    {
        // Posts the e-mail strings to a separate route from the username lookup, and the result is
        // keyed by string.
        var response = await this.IdentityServiceOverHttp.ResolveUserIdentitiesWithEmailsAsync(emails);
        return response.Data;
    }

    /// <inheritdoc />
    public async Task<IList<AnonymousIdentity>> GetAnonymousIdentitiesAsync()
    {
        // A parameterless GET. The returned list is passed through without filtering.
        var response = await this.IdentityServiceOverHttp.GetAnonymousIdentitiesAsync();
        return response.Data;
    }

    /// <inheritdoc />
    public async Task<ResolvedUserIdentity> SetCurrentUserUiLanguageAsync(LanguageTagPropertyValue uiLanguage)
    {
        // The cache is invalidated only after the server returns, and it uses the identity from
        // the response rather than one from the context. Without this step, later resolves through
        // the base class's cache handler could still show the old language.
        var response = await this.IdentityServiceOverHttp.SetCurrentUserUiLanguageAsync(uiLanguage);
        this.IdentityCacheHandler.InvalidateIdentityCache(response.Data.Identity);
        return response.Data;
    }

    ///<inheritdoc/>
    public async Task<ResolvedUserIdentity> RemoveCurrentUserUiLanguageAsync()
    {
        // Mirrors SetCurrentUserUiLanguageAsync: after the server removes the language, the
        // returned identity's cache entry is cleared.
        var response = await this.IdentityServiceOverHttp.RemoveCurrentUserUiLanguageAsync();
        this.IdentityCacheHandler.InvalidateIdentityCache(response.Data.Identity);
        return response.Data;
    }

    ///<inheritdoc/>
    public async Task<bool> CheckCurrentUserIsGroupOwnerAsync(GroupIdentity groupIdentity)
    {
        // Uses an explicit string conversion of GroupIdentity, where the other methods use
        // ToString, to produce the groupUid query value.
        var response = await this.IdentityServiceOverHttp.CheckCurrentUserIsGroupOwnerAsync((string)groupIdentity);
        return response.Data;
    }

    /// <inheritdoc/>
    public async Task<IDictionary<string, Identity>> GetIdentitiesWithUniqueNamesAsync(Guid providerId, params string[] uniqueNames)
    {
        // Same request shape as the provider-identities lookup: providerId in the query string,
        // and the names in the body, even when there are none.
        var response = await this.IdentityServiceOverHttp.GetIdentitiesWithUniqueNamesAsync(providerId, uniqueNames);
        return response.Data;
    }

    /// <summary>
    /// Each method here chains any query parameters or current-user flag onto the configured
    /// client, issues exactly one GET, POST or DELETE, and passes the response to
    /// ValidateAndGetApiResponseAsync along with its own name through nameof.
    /// </summary>
    private class CalraraIdentityServiceOverHttp : HttpContract.IdentityService.Interface
    {
        public CalraraIdentityServiceOverHttp(IConfiguredHttpClient<CalraraServiceApi> configuredHttpClient)
        {
            this.ConfiguredHttpClient = configuredHttpClient;
        }

        private IConfiguredHttpClient<CalraraServiceApi> ConfiguredHttpClient { get; }

        public async Task<ApiResponse<IList<GroupIdentity>>> GetUserGroupsAsync(string userIdentityUid, bool includeTransitiveGroups = false)
        {
            // Query parameters are added before the verb call, because the verb call is what sends
            // the request.
            var httpResponse = await this.ConfiguredHttpClient
                .AddQueryParameters("userIdentityUid", userIdentityUid)
                .AddQueryParameters("includeTransitiveGroups", includeTransitiveGroups.ToString())
                .GetAsync("api/identity/getusergroups");
            // The generic argument decides how the response body is deserialized, so it must match
            // the route's payload type.
            return await httpResponse.ValidateAndGetApiResponseAsync<IList<GroupIdentity>>(method: nameof(GetUserGroupsAsync));
        }

        public async Task<ApiResponse<IDictionary<GroupIdentity, bool>>> CheckUserMemberOfGroupsAsync(string userIdentityUid, GroupIdentity[] groupIdentities)
        {
            var httpResponse = await this.ConfiguredHttpClient
                .AddQueryParameters("userIdentityUid", userIdentityUid)
                .PostAsJsonAsync("api/identity/checkusermemberofgroups", groupIdentities);
            return await httpResponse.ValidateAndGetApiResponseAsync<IDictionary<GroupIdentity, bool>>(method: nameof(CheckUserMemberOfGroupsAsync));
        }

        /// <inheritdoc />
        public async Task<ApiResponse<IList<DynamicGroupIdentity>>> GetUserDynamicGroupsAsync(string userIdentityUid)
        {
            var httpResponse = await this.ConfiguredHttpClient
                .AddQueryParameters("userIdentityUid", userIdentityUid)
                .GetAsync("api/identity/getuserdynamicgroups");
            return await httpResponse.ValidateAndGetApiResponseAsync<IList<DynamicGroupIdentity>>(method: nameof(GetUserDynamicGroupsAsync));
        }

        /// <inheritdoc />
        public async Task<ApiResponse<IList<DynamicGroupIdentity>>> GetAnonymousDynamicGroupsAsync(string anonymousIdentityUid)
        {
            var httpResponse = await this.ConfiguredHttpClient
                .AddQueryParameters("anonymousIdentityUid", anonymousIdentityUid)
                .GetAsync("api/identity/getanonymousdynamicgroups");
            return await httpResponse.ValidateAndGetApiResponseAsync<IList<DynamicGroupIdentity>>(method: nameof(GetAnonymousDynamicGroupsAsync));
        }

        /// <inheritdoc />
        public async Task<ApiResponse<IDictionary<DynamicGroupIdentity, DynamicGroupRuleSet>>> GetDynamicGroupWithRuleSetAsync(DynamicGroupIdentity[] dynamicGroupIdentities)
        {
            // No query parameters; the dynamic group identities make up the whole POST body.
            var result = await this.ConfiguredHttpClient.PostAsJsonAsync("api/identity/getdynamicgroupruleset", dynamicGroupIdentities);
            return await result.ValidateAndGetApiResponseAsync<IDictionary<DynamicGroupIdentity, DynamicGroupRuleSet>>(method: nameof(GetDynamicGroupWithRuleSetAsync));
        }

        /// <inheritdoc />
        public async Task<ApiResponse<IDictionary<GroupIdentity, GroupMembers>>> GetGroupsMembersAsync(GroupIdentity[] groupIdentities)
        {
            // Results from this route are requested with a 10-minute cacheTimeToLive, so
            // membership changes may not show until that lifetime passes.
            var httpResponse = await this.ConfiguredHttpClient
                .PostAsJsonAsync("api/identity/getgroupsmembers", groupIdentities, cacheTimeToLive: TimeSpan.FromMinutes(10));
            return await httpResponse.ValidateAndGetApiResponseAsync<IDictionary<GroupIdentity, GroupMembers>>(method: nameof(GetGroupsMembersAsync));
        }

        /// <inheritdoc />
        public async Task<ApiResponse<IDictionary<GroupIdentity, IList<UserIdentity>>>> GetGroupsUsersAsync(GroupIdentity[] groupIdentities, bool includeTransitiveUsers = true)
        {
            // This route's cache lifetime is 20 minutes, double that of the group-members route.
            var httpResponse = await this.ConfiguredHttpClient
                .AddQueryParameters("includeTransitiveUsers", includeTransitiveUsers.ToString())
                .PostAsJsonAsync("api/identity/getgroupsusers", groupIdentities, cacheTimeToLive: TimeSpan.FromMinutes(20));
            return await httpResponse.ValidateAndGetApiResponseAsync<IDictionary<GroupIdentity, IList<UserIdentity>>>(method: nameof(GetGroupsUsersAsync));
        }

        /// <inheritdoc />
        public async Task<ApiResponse<IDictionary<string, Identity>>> GetIdentityWithOldIdentifiersAsync(string[] loginNames)
        {
            // Posts the raw login names and deserializes a string-keyed dictionary of identities.
            var result = await this.ConfiguredHttpClient.PostAsJsonAsync("api/identity/getidentitywitholdidentifiers", loginNames);
            return await result.ValidateAndGetApiResponseAsync<IDictionary<string, Identity>>(method: nameof(GetIdentityWithOldIdentifiersAsync));
        }

        public async Task<ApiResponse<IDictionary<string, Identity>>> GetIdentitiesWithProviderIdentitiesAsync(Guid providerId, string[] providerIdentities)
        {
            var result = await this.ConfiguredHttpClient
                .AddQueryParameters("providerId", providerId.ToString())
                .PostAsJsonAsync("api/identity/getidentitieswithprovideridentities", providerIdentities);
            return await result.ValidateAndGetApiResponseAsync<IDictionary<string, Identity>>(method: nameof(GetIdentitiesWithProviderIdentitiesAsync));
        }

        public async Task<ApiResponse<IDictionary<string, Identity>>> GetIdentitiesWithUniqueNamesAsync(Guid providerId, string[] uniqueNames)
        {
            var result = await this.ConfiguredHttpClient
                .AddQueryParameters("providerId", providerId.ToString())
                .PostAsJsonAsync("api/identity/getidentitieswithuniqueNames", uniqueNames);
            return await result.ValidateAndGetApiResponseAsync<IDictionary<string, Identity>>(method: nameof(GetIdentitiesWithUniqueNamesAsync));
        }

        public async Task<ApiResponse<ItemQueryResult<IResolvedIdentity>>> QueryAsync(IdentityQuery query)
        {
            var result = await this.ConfiguredHttpClient.PostAsJsonAsync("api/identity/query", query);
            return await result.ValidateAndGetApiResponseAsync<ItemQueryResult<IResolvedIdentity>>(method: nameof(QueryAsync));
        }

        public async Task<ApiResponse<ItemQueryResult<IResolvedIdentity>>> QueryUsersAsync(UserIdentityQuery query)
        {
            var result = await this.ConfiguredHttpClient.PostAsJsonAsync("api/identity/queryusers", query);
            return await result.ValidateAndGetApiResponseAsync<ItemQueryResult<IResolvedIdentity>>(method: nameof(QueryUsersAsync));
        }

        public async Task<ApiResponse<IDictionary<Identity, IResolvedIdentity>>> ResolveIdentitiesAsync(IEnumerable<Identity> identities)
        {
            // The identities enumerable is serialized directly as the JSON body by
            // PostAsJsonAsync.
            var result = await this.ConfiguredHttpClient.PostAsJsonAsync("api/identity/resolveidentities", identities);
            return await result.ValidateAndGetApiResponseAsync<IDictionary<Identity, IResolvedIdentity>>(method: nameof(ResolveIdentitiesAsync));
        }

        public async Task<ApiResponse<IDictionary<string, ResolvedUserIdentity>>> ResolveUserIdentitiesWithUsernamesAsync(IEnumerable<string> usernames)
        {
            // The username lookup uses the plain "resolveuseridentities" route, while e-mails use
            // "resolveuseridentitiesbyemails". Swapping them would send one kind of string to the
            // other's lookup.
            var result = await this.ConfiguredHttpClient.PostAsJsonAsync("api/identity/resolveuseridentities", usernames);
            return await result.ValidateAndGetApiResponseAsync<IDictionary<string, ResolvedUserIdentity>>(method: nameof(ResolveUserIdentitiesWithUsernamesAsync));
        }

        public async Task<ApiResponse<IDictionary<string, ResolvedUserIdentity>>> ResolveUserIdentitiesWithEmailsAsync(IEnumerable<string> emails)
        {
            var result = await this.ConfiguredHttpClient.PostAsJsonAsync("api/identity/resolveuseridentitiesbyemails", emails);
            return await result.ValidateAndGetApiResponseAsync<IDictionary<string, ResolvedUserIdentity>>(method: nameof(ResolveUserIdentitiesWithEmailsAsync));
        }

        public async Task<ApiResponse<IList<AnonymousIdentity>>> GetAnonymousIdentitiesAsync()
        {
            // A plain GET with no parameters or current-user flag.
            var httpResponse = await this.ConfiguredHttpClient.GetAsync("api/identity/getanonymousidentities");
            return await httpResponse.ValidateAndGetApiResponseAsync<IList<AnonymousIdentity>>(method: nameof(GetAnonymousIdentitiesAsync));
        }

        public async Task<ApiResponse<ResolvedUserIdentity>> SetCurrentUserUiLanguageAsync(LanguageTagPropertyValue uiLanguage)
        {
            // RunAsCurrentUser(true) is applied before posting, so the language change targets the
            // calling user rather than a user named in the request.
            var result = await this.ConfiguredHttpClient.RunAsCurrentUser(true).PostAsJsonAsync("api/identity/uilanguage", uiLanguage);
            return await result.ValidateAndGetApiResponseAsync<ResolvedUserIdentity>(method: nameof(SetCurrentUserUiLanguageAsync));
        }

        public async Task<ApiResponse<ResolvedUserIdentity>> RemoveCurrentUserUiLanguageAsync()
        {
            // Uses DELETE on the same "api/identity/uilanguage" route that the setter POSTs to.
            // Only the HTTP verb tells the two operations apart.
            var result = await this.ConfiguredHttpClient.RunAsCurrentUser(true).DeleteAsync("api/identity/uilanguage");
            return await result.ValidateAndGetApiResponseAsync<ResolvedUserIdentity>(method: nameof(RemoveCurrentUserUiLanguageAsync));
        }

        public async Task<ApiResponse<bool>> CheckCurrentUserIsGroupOwnerAsync(string groupUid)
        {
            // Only the group uid is sent. The user being checked is the current user, whose
            // credentials go with the request as in the other current-user calls.
            var httpResponse = await this.ConfiguredHttpClient.RunAsCurrentUser(true)
                .AddQueryParameters("groupUid", groupUid)
                .GetAsync("api/identity/checkcurrentuserisgroupowner");
            // The response body is deserialized as a single bool, and the outer method returns
            // that value unchanged.
            return await httpResponse.ValidateAndGetApiResponseAsync<bool>(method: nameof(CheckCurrentUserIsGroupOwnerAsync));
        }
    }
}
