using Newtonsoft.Json.Linq;
using Calrara.Fx.Models.AzureAd;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Users;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.AzureAd

{
    /// <summary>
    /// Directory lookups for users and groups; each call goes to the directory, so callers that
    /// repeat lookups should cache the results.
    /// </summary>
    public interface IAzureAdUserService
    {
        /// <summary>
        /// Gets all Azure AD user property names (based on list set on Administration -> Portal Settings -> User Settings)
        /// </summary>
        /// <remarks>
        /// Only property names for Azure AD properties are returned
        /// </remarks>
        IList<string> GetUserPropertyNames();

        /// <summary>
        /// Get user properties from Azure AD for a given user
        /// </summary>
        /// <param name="properties">Optional. If not specified all properties are returned</param>
        /// <param name="resolvedUser">The object Id of the user or a resolved identity object with object id</param>
        /// <returns>User properties for a given user</returns>
        ValueTask<IDictionary<string, JToken>> GetUserPropertiesAsync(ResolvedUserIdentity resolvedUser, IEnumerable<string> properties = null);

        /// <summary>
        /// Gets mailbox settings for a user.
        /// </summary>
        /// <param name="resolvedUser">The object Id of the user or a resolved identity object with object id</param>
        ValueTask<MailboxSettings> GetUserMailboxSettingsAsync(ResolvedUserIdentity resolvedUser);

        /// <summary>
        /// Searches for an Azure AD user among users allowed by the API permissions specified in the Azure AD application manifest.
        /// </summary>
        /// <param name="searchText">Search text used in the search operation</param>
        /// <remarks>
        /// Uses the following API permissions: "User.ReadBasic.All"
        /// </remarks>
        ValueTask<IList<AzureAdUser>> SearchUsersAsync(string searchText);


        /// <summary>
        /// Searches for an Azure AD group among groups allowed by the API permissions specified in the Azure AD manifest of the app.
        /// </summary>
        /// <param name="searchText">Search text used in the search operation</param>
        /// <remarks>
        /// Uses the following API permissions: "Group.Read.All" and “GroupMember.Read.All”
        /// </remarks>
        ValueTask<IList<AzureAdGroup>> SearchGroupsAsync(string searchText);

        /// <summary>
        /// Searches for an Azure AD object by search text using /directoryObjects/getByIds with $filter.
        /// Does an exact match (not startswith) on displayName or mail for Azure AD Users, Groups and ApplicationServicePrincipals
        /// https://docs.microsoft.com/en-us/graph/api/directoryobject-getbyids?view=graph-rest-1.0&tabs=http
        /// </summary>
        /// <param name="objectIds">Object Ids</param>
        /// <returns>A dictionary of Azure AD objects (<see cref="IAzureAdObject"/> with the object Id as key</returns>
        ValueTask<IDictionary<Guid, IAzureAdObject>> GetByObjectIdsAsync(params Guid[] objectIds);

        /// <summary>
        /// Get Azure AD objects for a list of resolved identities.
        /// </summary>
        /// <param name="resolvedIdentities">A list of resolved identities</param>
        /// <returns>A dictionary of Azure AD objects (<see cref="IAzureAdObject"/> with the resolved identity as key</returns>
        ValueTask<IDictionary<IResolvedIdentity, IAzureAdObject>> GetByResolvedIdentitiesAsync(params IResolvedIdentity[] resolvedIdentities);


        /// <summary>
        /// Check if user is member of a list of Azure AD groups.
        /// </summary>
        /// <param name="resolvedUser">User object Id or email</param>
        /// <param name="groupIds">Group Ids to check</param>
        /// <returns>A dictionary with group Id as key and boolean for indicating membership</returns>
        ValueTask<IDictionary<Guid, bool>> CheckUserInGroupsAsync(ResolvedUserIdentity resolvedUser, IEnumerable<Guid> groupIds);

        /// <summary>
        /// Gets the list of groups (G-prefixed) the user is a member of (including nested groups)
        /// </summary>
        /// <param name="resolvedUser">User object Id or email</param>
        /// <returns>A list of G-prefixed object IDs the user is member of</returns>
        ValueTask<IList<Guid>> GetUserMemberOfGroupIdsAsync(ResolvedUserIdentity resolvedUser);


        /// <summary>
        /// Get direct and transitive members in group.
        /// </summary>
        /// <param name="groupId">Group Id</param>
        /// <returns>A list of Azure AD objects (<see cref="IAzureAdObject"/></returns>
        ValueTask<IList<IAzureAdObject>> GetGroupTransitiveMembersAsync(Guid groupId);

        /// <summary>
        /// Gets the profile photo in a given size, or null of not found.
        /// </summary>
        /// <param name="resolvedUser">The object id of the user or a resolved identity object with object id</param>
        /// <param name="size">The size of the photo e.g. 240x240</param>
        /// <returns>Profile photo for a given user, or null if not found</returns>
        ValueTask<byte[]> GetProfilePhotoAsync(ResolvedUserIdentity resolvedUser, string size);
    }

}
