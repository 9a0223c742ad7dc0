/*
 * Declares the identity service's calls as a nested interface, so callers program against it
 * without knowing the transport. Each method is async and wraps its result in ApiResponse. The
 * batch methods take arrays or sequences and most return dictionaries keyed by the input, such as
 * group, login name, unique name, email or identity, so each answer can be matched to what was
 * asked. The methods named for the current user take no identity argument.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Properties.Definitions;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Models.Shared;

namespace Calrara.Fx.Identities
{
    public sealed partial class HttpContract
    {
        /// <summary>
        /// The private constructor keeps HttpContract from being created; it only groups nested
        /// contracts, and being partial lets other files add more.
        /// </summary>
        private HttpContract() { }

        public class IdentityService
        {
            /// <summary>
            /// The identity calls (api/identity/...): identities travel as their uids, in the query
            /// string or in the body; every answer is an ApiResponse.
            /// </summary>
            public interface Interface
            {
                /// <summary>
                /// Transitive groups are left out unless asked for, while GetGroupsUsersAsync
                /// includes transitive users by default.
                /// </summary>
                Task<ApiResponse<IList<GroupIdentity>>> GetUserGroupsAsync(string userIdentityUid, bool includeTransitiveGroups = false);
                /// <summary>
                /// Answers true or false for each group asked about.
                /// </summary>
                Task<ApiResponse<IDictionary<GroupIdentity, bool>>> CheckUserMemberOfGroupsAsync(string userIdentityUid, GroupIdentity[] groupIdentities);
                Task<ApiResponse<IList<DynamicGroupIdentity>>> GetUserDynamicGroupsAsync(string userIdentityUid);
                Task<ApiResponse<IList<DynamicGroupIdentity>>> GetAnonymousDynamicGroupsAsync(string anonymousIdentityUid);
                Task<ApiResponse<IDictionary<DynamicGroupIdentity, DynamicGroupRuleSet>>> GetDynamicGroupWithRuleSetAsync(DynamicGroupIdentity[] dynamicGroupIdentities);
                Task<ApiResponse<IDictionary<GroupIdentity, GroupMembers>>> GetGroupsMembersAsync(GroupIdentity[] groupIdentities);
                Task<ApiResponse<IDictionary<GroupIdentity, IList<UserIdentity>>>> GetGroupsUsersAsync(GroupIdentity[] groupIdentities, bool includeTransitiveUsers = true);
                /// <summary>
                /// Keyed by the login names passed in.
                /// </summary>
                Task<ApiResponse<IDictionary<string, Identity>>> GetIdentityWithOldIdentifiersAsync(string[] loginNames);
                /// <summary>
                /// Provider identities are looked up within the one provider given by providerId.
                /// </summary>
                Task<ApiResponse<IDictionary<string, Identity>>> GetIdentitiesWithProviderIdentitiesAsync(Guid providerId, string[] providerIdentities);
                Task<ApiResponse<IDictionary<string, Identity>>> GetIdentitiesWithUniqueNamesAsync(Guid providerId, string[] uniqueNames);
                /// <summary>
                /// Both queries return results in an ItemQueryResult of resolved identities.
                /// </summary>
                Task<ApiResponse<ItemQueryResult<IResolvedIdentity>>> QueryAsync(IdentityQuery query);
                Task<ApiResponse<ItemQueryResult<IResolvedIdentity>>> QueryUsersAsync(UserIdentityQuery query);
                /// <summary>
                /// Keyed by the identities passed in, each mapped to its resolved form.
                /// </summary>
                Task<ApiResponse<IDictionary<Identity, IResolvedIdentity>>> ResolveIdentitiesAsync(IEnumerable<Identity> identities);
                Task<ApiResponse<IDictionary<string, ResolvedUserIdentity>>> ResolveUserIdentitiesWithUsernamesAsync(IEnumerable<string> usernames);
                Task<ApiResponse<IDictionary<string, ResolvedUserIdentity>>> ResolveUserIdentitiesWithEmailsAsync(IEnumerable<string> emails);
                Task<ApiResponse<IList<AnonymousIdentity>>> GetAnonymousIdentitiesAsync();
                /// <summary>
                /// Takes the language only; the user it applies to is the current one, and the
                /// answer is a resolved user identity.
                /// </summary>
                Task<ApiResponse<ResolvedUserIdentity>> SetCurrentUserUiLanguageAsync(LanguageTagPropertyValue uiLanguage);
                Task<ApiResponse<ResolvedUserIdentity>> RemoveCurrentUserUiLanguageAsync();
                /// <summary>
                /// Checks the group given by its uid against the current user.
                /// </summary>
                Task<ApiResponse<bool>> CheckCurrentUserIsGroupOwnerAsync(string groupUid);
            }
        }
    }
}
