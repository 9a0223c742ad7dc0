using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Identities.PropertyBag;
using Calrara.Fx.Models.Properties.Definitions;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.ServicePropertyBag;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Identities;

/// <summary>
/// Users, groups, dynamic groups and anonymous identities of the platform: membership, lookups,
/// queries, resolving (cached) and the current user's settings.
/// </summary>
public interface IIdentityService
{
    /// <summary>
    /// The group's direct members; empty when the group is unknown.
    /// </summary>
    Task<GroupMembers> GetGroupMembersAsync(GroupIdentity groupIdentity);

    /// <summary>
    /// The direct members of each known group.
    /// </summary>
    Task<IDictionary<GroupIdentity, GroupMembers>> GetGroupsMembersAsync(IEnumerable<GroupIdentity> groupIdentities);

    /// <summary>
    /// The users of each known group, with those of its nested groups when transitive.
    /// </summary>
    Task<IDictionary<GroupIdentity, IList<UserIdentity>>> GetGroupsUsersAsync(IEnumerable<GroupIdentity> groupIdentities, bool includeTransitiveUsers = true);

    /// <summary>
    /// The groups the user is in, with the groups those are in when transitive.
    /// </summary>
    Task<IList<GroupIdentity>> GetUserGroupsAsync(UserIdentity userIdentity, bool includeTransitiveGroups);

    /// <summary>
    /// Whether the user is a (transitive) member of each group.
    /// </summary>
    Task<IDictionary<GroupIdentity, bool>> CheckUserMemberOfGroupsAsync(UserIdentity userIdentity, IEnumerable<GroupIdentity> groupIdentities);

    /// <summary>
    /// The dynamic groups whose rules the user's properties satisfy.
    /// </summary>
    Task<IList<DynamicGroupIdentity>> GetUserDynamicGroupsAsync(UserIdentity userIdentity);

    /// <summary>
    /// The dynamic groups whose rules the anonymous identity's properties satisfy.
    /// </summary>
    Task<IList<DynamicGroupIdentity>> GetAnonymousDynamicGroupsAsync(AnonymousIdentity anonymousIdentity);

    /// <summary>
    /// The rule set of each dynamic group; null for an unknown group.
    /// </summary>
    Task<IDictionary<DynamicGroupIdentity, DynamicGroupRuleSet>> GetDynamicGroupWithRuleSetAsync(params DynamicGroupIdentity[] dynamicGroupIdentities);

    /// <summary>
    /// The identity each known old login name now belongs to.
    /// </summary>
    Task<IDictionary<string, Identity>> GetIdentityWithOldIdentifiersAsync(IEnumerable<string> loginNames);

    /// <summary>
    /// The identities of the provider with the given provider identities, keyed by those.
    /// </summary>
    Task<IDictionary<string, Identity>> GetIdentitiesWithProviderIdentitiesAsync(Guid providerId, params string[] providerIdentities);

    /// <summary>
    /// The identities of the provider with the given unique names, keyed by those.
    /// </summary>
    Task<IDictionary<string, Identity>> GetIdentitiesWithUniqueNamesAsync(Guid providerId, params string[] uniqueNames);

    /// <summary>
    /// Identities of every type that match the query's filter, ordered and paged.
    /// </summary>
    Task<ItemQueryResult<IResolvedIdentity>> QueryAsync(IdentityQuery query);

    /// <summary>
    /// Users that match the query's filter, ordered and paged.
    /// </summary>
    Task<ItemQueryResult<IResolvedIdentity>> QueryUsersAsync(UserIdentityQuery query);

    /// <summary>
    /// The known identities resolved, from the cache where there, the rest in one call.
    /// </summary>
    Task<IDictionary<Identity, IResolvedIdentity>> ResolveIdentitiesAsync(IEnumerable<Identity> identities);

    /// <summary>
    /// The identity resolved; null when unknown.
    /// </summary>
    Task<IResolvedIdentity> ResolveIdentityAsync(Identity identity);

    /// <summary>
    /// The user resolved; null when unknown.
    /// </summary>
    Task<ResolvedUserIdentity> ResolveUserIdentityAsync(UserIdentity userIdentity);

    /// <summary>
    /// The anonymous identity resolved; null when unknown.
    /// </summary>
    Task<ResolvedAnonymousIdentity> ResolveAnonymousIdentityAsync(AnonymousIdentity anonymousIdentity);

    /// <summary>
    /// The users with the given usernames, keyed by those.
    /// </summary>
    Task<IDictionary<string, ResolvedUserIdentity>> ResolveUserIdentitiesWithUsernamesAsync(IEnumerable<string> usernames);

    /// <summary>
    /// The users with the given e-mails, keyed by those.
    /// </summary>
    Task<IDictionary<string, ResolvedUserIdentity>> ResolveUserIdentitiesWithEmailsAsync(IEnumerable<string> emails);

    /// <summary>
    /// The user's property bag.
    /// </summary>
    ICalraraPropertyBag<UserPropertyBagModel> GetUserPropertyBag(UserIdentity userIdentity);

    /// <summary>
    /// Every anonymous identity.
    /// </summary>
    Task<IList<AnonymousIdentity>> GetAnonymousIdentitiesAsync();

    /// <summary>
    /// Sets the current user's UI language; returns the user as updated.
    /// </summary>
    Task<ResolvedUserIdentity> SetCurrentUserUiLanguageAsync(LanguageTagPropertyValue uiLanguage);

    /// <summary>
    /// Removes the current user's UI language; returns the user as updated.
    /// </summary>
    Task<ResolvedUserIdentity> RemoveCurrentUserUiLanguageAsync();

    /// <summary>
    /// Whether the current user owns the group.
    /// </summary>
    Task<bool> CheckCurrentUserIsGroupOwnerAsync(GroupIdentity groupIdentity);
}
