using Newtonsoft.Json.Linq;
using Calrara.Fx.Caching;
using Calrara.Fx.Models.Apps;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Queries;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Calrara.Fx.Apps
{
    /// <summary>
    /// Service used to handle application templates and application installations within Calrara.
    /// </summary>
    /// <remarks>
    /// Use the singleton instance of this class attained via <see cref="CalraraContext.Instance"/> together with <see cref="CalraraContext.CreateDefaultCalraraContext"/> if you need to access it. <para>
    /// If you're in an extension implementing <see cref="Hosting.IConfigureCalraraService"/>, simply inject this type. <para>
    /// However NOTE that you are, with few exceptions, advised to do any operation on IAppService in the context of a <see cref="Contexts.Scoped.ScopedContextAttribute"/> decorated class, which will then proxy the call to this class. For example <see cref="Extensions.AppMetadata.Scoped.ICalraraAppInstanceContext"/> <para>
    /// Please see the examples documentation for more information.
    /// </remarks>
    public interface IAppService
	{

        /// <summary>
        /// Gets am <see cref="AppInstance"/> by its unique id, including extended properties, if any.
        /// </summary>
        /// <param name="appInstanceId">The unique id of the <see cref="AppInstance"/> that you want to get.</param>
        /// <returns>An instance of <see cref="AppInstance"/> with the identifier <paramref name="appInstanceId">specified</paramref>.</returns>
        /// <remarks>Extensions authors should consider using <see cref="Extensions.AppMetadata.Scoped.ICalraraAppInstanceContext.GetAppInstancePropertiesAsync"/> withing the context of <see cref="Contexts.Scoped.ScopedContextAttribute"/> instead of using this method directly.</remarks>
        ValueTask<AppInstance> GetAppInstanceByIdAsync(Guid appInstanceId);

        /// <summary>
        /// Returns output info for each id in the list, so an empty list gives no lookups to make.
        /// </summary>
        ValueTask<IList<AppInstanceOutputInfo>> GetAppInstanceOutputInfosAsync(IList<Guid> appInstanceIds);

        /// <summary>
        /// Returns output info for every instance created from the given app definition.
        /// </summary>
        ValueTask<IList<AppInstanceOutputInfo>> GetAppInstanceOutputInfosAsync(Guid appDefinitionId);

        /// <summary>
        /// Narrows the definition lookup to instances where the given feature definition is
        /// activated, so both ids must match.
        /// </summary>
        ValueTask<IList<AppInstanceOutputInfo>> GetAppInstanceOutputInfosAsync(Guid activatedFeatureDefinitionId, Guid appDefinitionId);

        /// <summary>
        /// Same lookup keyed only by the activated feature definition, across all app definitions.
        /// </summary>
        ValueTask<IList<AppInstanceOutputInfo>> GetAppInstanceOutputInfosByFeatureDefinitionAsync(Guid activatedFeatureDefinitionId);

        /// <summary>
        /// Updates enterprise properties for an existing Calrara Application Instance
        /// </summary>
        /// <remarks>This will override the enterprise properties set on an App Instance with the values in <see cref="appInstance.EnterpriseProperties"/></remarks>
        ValueTask<AppInstance> UpdateAppInstanceEnterprisePropertiesAsync(Guid appInstanceId, Dictionary<string, JToken> enterpriseProperties);

        /// <summary>
        /// Query interface
        /// </summary>
        /// <remarks>Start your query by calling one of the methods on the <see cref="IAppServiceQueryBuilder"/> interface.</remarks>
        IAppServiceQueryBuilder Query { get; }

        /// <summary>
        /// Returns full instances rather than output info, so use the output-info overloads when
        /// only outputs are needed.
        /// </summary>
        ValueTask<IList<AppInstance>> GetAppInstancesByDefinitionIdAsync(Guid appDefinitionId);

        /// <summary>
        /// Gets a list of all app templates.
        /// </summary>
        /// <returns>A list of Calrara App Templates.</returns>
        ValueTask<IList<AppTemplate>> GetProfileAppTemplatesAsync();

        /// <summary>
        /// Gets an application template with a specific guid.
        /// </summary>
        /// <param name="appTemplateId">Guid of the application template.</param>
        /// <returns>The requested app template or null of the application template could not be found.</returns>
        ValueTask<AppTemplate> GetAppTemplateAsync(Guid appTemplateId);


        /// <summary>
        /// Add or update an application template.
        /// </summary>
        /// <param name="appTemplate">Calrara Application template to add or update.</param>
        /// <returns>The added or updated Calrara App Template.</returns>
        ValueTask<AppTemplate> AddOrUpdateAppTemplateAsync(AppTemplate appTemplate);

        /// <summary>
        /// Gets all app templates.
        /// </summary>
        /// <returns>A list of Calrara App Templates.</returns>
        ValueTask<IList<AppTemplate>> GetAllAppTemplatesAsync();

        /// <summary>
        /// This method can be used if you want to create an <see cref="AppInstance"/> of an <see cref="AppTemplate"/>.
        /// </summary>
        /// <param name="appTemplateId">The ID of the <see cref="AppTemplate"/> used to create the <see cref="AppInstance"/>.</param>
        /// <param name="inputInfo">Input to the <see cref="AppInstance"/> being created.</param>
        /// <param name="contextParams">Any context paramers that should get resolved as part of the app creation.</param>
        /// <returns>The newly installed application.</returns>
        ValueTask<AppInstance> CreateAppInstanceAsync(Guid appTemplateId, AppInstanceInputInfo inputInfo, NameValueCollection contextParams = null);


        /// <summary>
        /// Gets an application instance
        /// </summary>
        /// <param name="appInstanceId">Guid of the application instance</param>
        /// <returns>An instance of <see cref="AppInstance"/> that contains the resulting status.</returns>
        ValueTask<AppInstance> GetAppInstanceStatusAsync(Guid appInstanceId);

        /// <summary>
        /// Gets installed applications, based on a query
        /// </summary>
        /// <param name="profileId">Id of the business profile the application instances shall belong to</param>
        /// <param name="appDefinitionId">Id of the application definition of the app instances</param>
        /// <param name="query">Application instance query</param>
        /// <returns>An instance of <see cref="AppInstancesResult"/>.</returns>
        ValueTask<AppInstancesResult> GetAppInstancesByQueryAsync(Guid profileId, Guid appDefinitionId, AppInstanceQuery query);


        /// <summary>
        /// Gets installed applications, based on a scoped query
        /// </summary>
        /// <param name="businessProfileId">The id of the business profile the apps belongs to: Optional: Used for apps installed on profile level </param>
        /// <param name="appDefinitionId">Id of the application definition of the apps</param>
        /// <param name="scopedQuery">Application scoped query parameters</param>
        /// <returns>An instance of <see cref="AppInstancesScopedQueryResult"/>.</returns>
        ValueTask<AppInstancesScopedQueryResult> GetAppInstancesResultByScopedQueryAsync(Guid? businessProfileId, Guid appDefinitionId, AppInstanceScopedQuery scopedQuery);

        /// <summary>
        /// Update app instance properties in overwrite mode
        /// </summary>
        /// <param name="appInstance">The App Instance you want to update</param>
        /// <param name="propertiesToUpdate">List of properties you want to update</param>
        /// <returns>Updates the app instance with the new information and returns the result as a new instance.</returns>
        /// <remarks>
        /// Calrara will overwrite all properties in propertiesToUpdate. If any of the properties are null they will be set to null or default values.
        /// </remarks>
        ValueTask<AppInstance> UpdateAppInstanceProperties(AppInstance appInstance, params Expression<Func<AppInstance, object>>[] propertiesToUpdate);

        /// <summary>
        /// Validate that the site url of the sharepoint site is unique within the Calrara Intranet.
        /// </summary>
        /// <param name="spSiteUrl">The SP Site Url that you want to validate.</param>
        /// <returns>Returns spSiteUrl if validated, or a new site url if it has to be changed to be unique.</returns>
        ValueTask<string> ValidateAppInstanceSPUrlAsync(string spSiteUrl);

        /// <summary>
        /// Add a follow action for user on chosen app.
        /// The appInstance will be added to the user's followed apps list.
        /// An AppLink entity with the current user's identifier and this appInstance's composite primary key is added or updated to the database.
        /// </summary>
        /// <returns>A value task that contains an AppLink</returns>
        ValueTask Follow(Guid appInstanceId);

        /// <summary>
        /// Remove a follow action for user on chosen app.
        /// The appInstance will be removed from the user's followed apps list.
        /// An AppLink entity with the current user's identifier and this appInstance's composite primary key is removed from the database.
        /// </summary>
        /// <returns>A value task that contains an AppLink</returns>
        ValueTask Unfollow(Guid appInstanceId);

        /// <summary>
        /// Sets the LastVisited property on an AppLink.
        /// The LastVisited property will be set to the current timestamp.
        /// </summary>
        /// <returns>A value task that contains an updated AppLink</returns>
        ValueTask SetLastVisited(Guid appInstanceId);

        /// <summary>
        /// Add a follow action for user on several apps.
        /// The list of resourceUrls entities will be added to the user's followed apps list.
        /// </summary>
        /// <returns>A value task that contains an AppLink</returns>
        ValueTask FollowApps(List<string> resourceUrls);

        /// <summary>
        /// Removes a follow action for user on several apps.
        /// The list of resourceUrls entities will be removed from the user's followed apps list.
        /// </summary>
        /// <returns>A value task that contains an AppLink</returns>
        ValueTask UnfollowApps(List<string> resourceUrls);

        /// <summary>
        /// Returns the cache dependency that is efficient to use in order to cache the appinstance without risking using an outdated version of the app.
        /// </summary>
        /// <param name="appInstance">The appInstance you're caching</param>
        /// <returns><see cref="ICacheDependency"/> that you can pass to your cache entry.</returns>
		ICacheDependency EnsureAppInstanceCacheDependency(AppInstance appInstance);

        /// <summary>
        /// Returns the cache dependency that is efficient to use in order to cache the app instance output without risking using an outdated version of the app instance output.
        /// </summary>
        /// <param name="appInstanceOutput">The appInstance you're caching</param>
        /// <returns><see cref="ICacheDependency"/> that you can pass to your cache entry.</returns>
        ICacheDependency EnsureAppInstanceCacheDependency(AppInstanceOutputInfo appInstanceOutput);
    }

    /// <summary>
    /// Builder methods return a query context rather than results; the matching fetch call must
    /// still be made on that context before any data is read.
    /// </summary>
    public interface IAppServiceQueryBuilder
    {
        /// <summary>
        /// Entrypoint to a query that finds app instances
        /// </summary>
        /// <returns>Query context that contains all parameters and provides paging</returns>
        /// <remarks>
        /// Don't forget to call .AppInstances() on the returned query context
        /// </remarks>
        ValueTask<ICalraraSingleQueryContext<ItemQuery, ItemQueryResult<AppInstance>>> AppInstancesAsync();

        /// <summary>
        /// Entrypoint to a query that finds app instance users
        /// </summary>
        /// <param name="userEmail">Email of the user - will be used to filter search result</param>
        /// <returns>Query context that contains all parameters and provides paging</returns>
        /// <remarks>
        /// Don't forget to call .AppInstancesUsersAsync() on the returned query context
        /// </remarks>
        ValueTask<ICalraraSingleQueryContext<ItemQuery, ItemQueryResult<AppInstancesUser>>> AppInstancesUsersAsync(string userEmail);

        /// <summary>
        /// Entrypoint to a query that finds app instances
        /// </summary>
        /// <param name="appAccessRoleId">Id of the App Access Role that user should have to app instance</param>
        /// <returns>Query context that contains all parameters and provides paging</returns>
        /// <remarks>
        /// Don't forget to call .AppInstancesAsync() on the returned query context
        /// </remarks>
        ValueTask<ICalraraSingleQueryContext<ItemQuery, ItemQueryResult<AppInstance>>> AppInstancesWithAccessAsync(Guid appAccessRoleId);

        /// <summary>
        /// Entrypoint to a query that finds app instance users
        /// </summary>
        /// <param name="userEmail">Email of the user - will be used to filter search result</param>
        /// <param name="appAccessRoleId">Id of the App Access Role that user should have to app instance</param>
        /// <returns>Query context that contains all parameters and provides paging</returns>
        /// <remarks>
        /// Don't forget to call .AppInstancesUsersAsync() on the returned query context
        /// </remarks>
        ValueTask<ICalraraSingleQueryContext<ItemQuery, ItemQueryResult<AppInstancesUser>>> AppInstancesUsersWithAccessAsync(string userEmail, Guid appAccessRoleId);
    }
}
