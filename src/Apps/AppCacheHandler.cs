using System;
using Calrara.Fx.Caching;
using Calrara.Fx.Models.Apps;

namespace Calrara.Fx.Apps
{
    /// <summary>
    /// Builds a chain of cache dependencies: an app instance depends on its template, which depends
    /// on its definition.
    /// </summary>
    public abstract class AppCacheHandler
    {
        /// <summary>
        /// Access to the synchronized cache
        /// </summary>
        protected ICalraraCacheWithKeyHelper<ICalraraSynchronizedMemoryCache> CacheHelper { get; private set; }

        /// <summary>
        /// Initialize cache
        /// </summary>
        /// <param name="cache"></param>
        public AppCacheHandler(CalraraTargetedSynchronizedMemoryCache cache)
        {
            // Keys are scoped through a helper tied to this handler instance.
            CacheHelper = cache.Instance.AddKeyHelper(this);
        }

        /// <summary>
        /// Ensures an app instance dependency.
        /// </summary>
        /// <param name="appInstance">The app instance.</param>
        /// <returns>The dependency.</returns>
        public ICacheDependency EnsureAppInstanceCacheDependency(AppInstance appInstance)
        {
            // Keyed by instance id only, so the first call decides which template and definition
            // the entry is tied to.
            var appInstanceDependencyKey = GetAppInstanceDependencyCacheKey(appInstance.Id);

            return CacheHelper.Instance.GetOrSetDependencyCache(appInstanceDependencyKey, entry =>
            {
                // The template dependency is ensured first so the instance entry is created
                // already linked to it.
                entry.Dependencies.Add(EnsureAppTemplateCacheDependency(appInstance.AppTemplateId, appInstance.AppDefinitionId));
                // A fresh Guid gives each new entry a value distinct from any earlier one under
                // the same key.
                return Guid.NewGuid();
            });
        }

        /// <summary>
        /// Ensures an app instance dependency.
        /// </summary>
        /// <param name="appInstanceOutput">The app instance with only id, template id and definition id the information is required.</param>
        /// <returns>The dependency.</returns>
        public ICacheDependency EnsureAppInstanceCacheDependency(AppInstanceOutputInfo appInstanceOutput)
        {
            // Same key as the overload taking a full app instance, so both overloads share one
            // entry.
            var appInstanceDependencyKey = GetAppInstanceDependencyCacheKey(appInstanceOutput.Id);

            return CacheHelper.Instance.GetOrSetDependencyCache(appInstanceDependencyKey, entry =>
            {
                // Only the template and definition ids are read, which is why the lighter input is
                // enough.
                entry.Dependencies.Add(EnsureAppTemplateCacheDependency(appInstanceOutput.AppTemplateId, appInstanceOutput.AppDefinitionId));
                return Guid.NewGuid();
            });
        }

        /// <summary>
        /// Ensures an app template dependency.
        /// </summary>
        /// <param name="appTemplateId">The app template id.</param>
        /// <param name="appDefinitionId">The app definition id.</param>
        /// <returns>The dependency.</returns>
        protected ICacheDependency EnsureAppTemplateCacheDependency(Guid appTemplateId, Guid appDefinitionId)
        {
            var appTemplateDependencyKey = GetAppTemplateDependencyCacheKey(appTemplateId);

            return CacheHelper.Instance.GetOrSetDependencyCache(appTemplateDependencyKey, entry =>
            {
                // The definition dependency is linked when the template entry is created.
                entry.Dependencies.Add(EnsureAppDefinitionCacheDependency(appDefinitionId));
                return Guid.NewGuid();
            });
        }

        /// <summary>
        /// Ensures an app definition dependency.
        /// </summary>
        /// <param name="appDefinitionId">The app definition id.</param>
        /// <returns>The dependency.</returns>
        protected ICacheDependency EnsureAppDefinitionCacheDependency(Guid appDefinitionId)
        {
            var appDefinitionDependencyKey = GetAppDefinitionDependencyCacheKey(appDefinitionId);

            return CacheHelper.Instance.GetOrSetDependencyCache(appDefinitionDependencyKey, entry =>
            {
                // End of the chain, so this entry has no dependencies of its own.
                return Guid.NewGuid();
            });
        }

        /// <summary>
        /// Gets the app instance dependency cache key.
        /// </summary>
        /// <param name="appInstanceId"></param>
        /// <returns>The dependency cache key.</returns>
        protected string GetAppInstanceDependencyCacheKey(Guid appInstanceId)
        {
            // Ids are lower-cased so every key for the same id matches; the prefix keeps instance
            // keys apart from template and definition keys with the same Guid.
            return CacheHelper.CreateKey("AppInstanceIDDependency", appInstanceId.ToString().ToLower());
        }

        /// <summary>
        /// Gets the app template dependency cache key.
        /// </summary>
        /// <param name="appTemplateId"></param>
        /// <returns>The dependency cache key.</returns>
        protected string GetAppTemplateDependencyCacheKey(Guid appTemplateId)
        {
            // Separate prefix so a template id never collides with an instance or definition key.
            return CacheHelper.CreateKey("AppTemplateDependency", appTemplateId.ToString().ToLower());
        }

        /// <summary>
        /// Gets the app definition dependency cache key.
        /// </summary>
        /// <param name="appDefinitionId"></param>
        /// <returns>The dependency cache key.</returns>
        protected string GetAppDefinitionDependencyCacheKey(Guid appDefinitionId)
        {
            // Separate prefix so a definition id never collides with an instance or template key.
            return CacheHelper.CreateKey("AppDefinitionDependency", appDefinitionId.ToString().ToLower());
        }
    }
}
