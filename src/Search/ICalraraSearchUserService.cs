using Calrara.Fx.Models.Search;
using Calrara.Fx.Models.Search.Identities;
using Calrara.Fx.Models.Search.Properties;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Search
{
    /// <summary>
    /// The service is used to manage search user identities and search properties
    /// </summary>
    public interface ICalraraSearchUserService
    {
        /// <summary>
        /// Deletes the given users
        /// </summary>
        /// <param name="toDelete">The external ids to delete</param>
        Task<bool> DeleteUsersAsync(IEnumerable<ExternalIdentityId> toDelete);
        
        /// <summary>
        /// Makes sure that the given source exists
        /// </summary>
        /// <param name="source">Source to ensure exists</param>
        Task EnsureSourceAsync(PropertySource source);

        /// <summary>
        /// Upserts users into Calrara Search
        /// </summary>
        /// <param name="propertySource">Source of the user properties</param>
        /// <param name="userProperties">User properties to upsert</param>
        Task<UpsertUsersResult> UpsertUsersAsync(PropertySource propertySource, IEnumerable<UserIdentityProperties> userProperties);

        /// <summary>
        /// Gets the user identities that match at least one of the groups in the given targeting
        /// </summary>
        /// <param name="targeting">Search properties to check if are contained in targeting</param>
        Task<IList<SearchUserIdentity>> GetUserIdentitiesByTargetingAsync(IList<IList<SourceRelatedCalraraSearchProperty>> targeting);

        /// <summary>
        /// Gets the user identities that match the given search query
        /// </summary>
        /// <param name="targetingSearchQuery">Search query to use when querying user identities</param>
        Task<PagedCalraraSearchResult<SearchUserIdentity>> SearchPagedUsersAsync(SearchUserQuery targetingSearchQuery);

        /// <summary>
        /// Ensures an external identity exists, if it does not exist it will be created. This function is normally used when
        /// a user does not exist in the search index, but a pointer is needed on the user
        /// </summary>
        /// <param name="externalId">External identifier of the user</param>
        Task<SearchUserIdentity> EnsureExternalIdentityAsync(string externalId);
    }
}
