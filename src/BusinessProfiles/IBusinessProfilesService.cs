using Calrara.Fx.Models.BusinessProfiles;
using Calrara.Fx.Models.BusinessProfiles.PropertyBag;
using Calrara.Fx.ServicePropertyBag;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.Language;

namespace Calrara.Fx.BusinessProfiles
{
    /// <summary>
    /// Service used to handle business profiles within Calrara.
    /// <para />
    /// <para />
    /// <para />
    /// Use the singleton instance of this class attained via CalraraContext.Instance together with CalraraContext.CreateDefaultCalraraContext() if you need to access it.
    /// If you're in an extension implementing <see cref="Hosting.IConfigureCalraraService"/>, simply inject this type.
    /// However NOTE that you are, with few exceptions, advised to do any operation on IBusinessProfilesService in the context of a <see cref="Contexts.Scoped"/> decorated class, which will then proxy the call for this class.
    /// Please see the examples documentation for more information.
    /// </summary>
    public interface IBusinessProfilesService
    {
        /// <summary>
        /// Creates a new business profile.
        /// </summary>
        /// <param name="name">The display name of the business profile.</param>
        /// <returns>The changed instance of <see cref="BusinessProfile"/> with the ID of the created business profile set.</returns>
        ValueTask<BusinessProfile> CreateAsync(MultilingualString name);

        /// <summary>
        /// Updates the name of an existing business profile.
        /// </summary>
        /// <param name="profileId">The ID of the business profile that shall be updated.</param>
        /// <param name="name">The new display name of the business profile.</param>
        /// <returns>The changed instance of <see cref="BusinessProfile"/>.</returns>
        ValueTask<BusinessProfile> UpdateAsync(Guid profileId, MultilingualString name);

        /// <summary>
        /// Gets all business profiles.
        /// </summary>
        /// <returns>A list of all existing business profiles.</returns>
        ValueTask<IList<BusinessProfile>> GetAllAsync();

        /// <summary>
        /// Gets the business profile with the given ID.
        /// </summary>
        /// <param name="profileId">The ID of a business profile.</param>
        /// <returns>Instance of <see cref="BusinessProfile"/>.</returns>
        ValueTask<BusinessProfile> GetByIdAsync(Guid profileId);

        /// <summary>
        /// Removes the business profile with the given ID.
        /// </summary>
        /// <param name="profileId">ID of the business profile that shall be removed.</param>
        /// <remarks>
        /// Moves the business profile to the recycle bin
        /// </remarks>
        ValueTask RemoveAsync(Guid profileId);

        /// <summary>
        /// Updates all paths that starts with the specified path for a business profile.
        /// Please note that the new path cannot be the same as a system or an already existing profile path
        /// </summary>
        /// <param name="oldPath">Relative path value that shall be changed</param>
        /// <param name="newPath">New relative path value</param>
        ValueTask UpdateProfilePathAsync(string oldPath, string newPath);

        /// <summary>
        /// Add a list of business profile paths. This method will automatically identify the business profile the path belongs to.
        /// To set the business profile manually, please use the method with the <see cref="profileId"/> as first parameter.
        /// Please note paths will be set to unique, so one path cannot belong to multiple business profiles.
        /// Please note that the new paths cannot be the same as a system or an already existing profile path
        /// </summary>
        /// <param name="paths">A list of relative path values</param>
        /// <param name="appInstanceId">Optional parameter. This will internally set the property <see cref="BusinessProfilePath.ContainedByAppInstance"/> to True and add the app instance link for each path in <see cref="paths"/>. It is not possible to remove paths for a specific <see cref="appInstanceId"/> once they are added, only by manual updates in the Admin Interface. Used by the Built-in apps to match frontend /bp/ pages to a specific app and app instance</param>
        /// <param name="calraraServiceId">Id of the service that created the profile</param>
        ValueTask AddPathsAsync(Guid profileId, IEnumerable<BusinessProfileRelativePathValue> paths, Guid? appInstanceId, Guid calraraServiceId);

        /// <summary>
        /// Add a list of business profile paths. This method will automatically identify the business profile the path belongs to.
        /// To set the business profile manually, please use the method with the <see cref="profileId"/> as first parameter.
        /// Please note paths will be set to unique, so one path cannot belong to multiple business profiles.
        /// Please note that the new paths cannot be the same as a system or an already existing profile path
        /// </summary>
        /// <param name="paths">A list of relative path values</param>
        /// <param name="appInstanceId">Optional parameter. This will internally set the property <see cref="BusinessProfilePath.ContainedByAppInstance"/> to True and add the app instance link for each path in <see cref="paths"/>. It is not possible to remove paths for a specific <see cref="appInstanceId"/> once they are added, only by manual updates in the Admin Interface. Used by the Built-in apps to match frontend /bp/ pages to a specific app and app instance</param>
        /// <param name="calraraServiceId">Id of the service that created the profile</param>
        [Obsolete("Will remove in 7.0 and use BusinessProfileRelativePathValue instead.")]
        ValueTask AddPathsAsync(Guid profileId, IEnumerable<string> paths, Guid? appInstanceId, Guid calraraServiceId);

        /// <summary>
        /// Gets the business profile with the given path.
        /// </summary>
        /// <param name="pathValue">The relative url of a business profile (e.g. "/sites/test").</param>
        /// <param name="compareType">Which business profile url to compare</param>
        /// <returns>Instance of <see cref="BusinessProfilePath"/>.</returns>
        ValueTask<BusinessProfilePath> GetByPathAsync(BusinessProfileRelativePathValue pathValue, CompareBusinessProfilePathType compareType = CompareBusinessProfilePathType.IntranetRelative);

        /// <summary>
        /// Gets the business profile with the given path.
        /// </summary>
        /// <param name="path">The relative url of a business profile (e.g. "/sites/test").</param>
        /// <param name="compareType">Which business profile url to compare</param>
        /// <returns>Instance of <see cref="BusinessProfilePath"/>.</returns>
        [Obsolete("Will remove in 7.0 and use BusinessProfileRelativePathValue instead.")]
        ValueTask<BusinessProfilePath> GetByPathAsync(string path, CompareBusinessProfilePathType compareType = CompareBusinessProfilePathType.IntranetRelative);

        /// <summary>
        /// Gets a list of all paths to all business profiles.
        /// </summary>
        /// <param name="profileId">Optional. Profile to get paths for. If not specified will get paths for all profiles</param>
        /// <returns>A list of relative paths (e.g." /sites/test") to all business profiles or paths for given profile Id if not null.</returns>
        ValueTask<IList<string>> GetPathsAsync(Guid? profileId = null);

        /// <summary>
        /// Removes paths to a business profile.
        /// </summary>
        /// <param name="paths">List of paths to remove from business profile.</param>
        ValueTask RemovePathsAsync(IList<string> paths);

        /// <summary>
        /// Removes paths from profile.
        /// </summary>
        /// <param name="profileId">Id of the path</param>
        ValueTask RemovePathsAsync(Guid profileId);

        /// <summary>
        /// Gets an <see cref="ICalraraPropertyBag{BusinessProfilePropertyBagModel}"/> for a business profile.
        /// </summary>
        /// <param name="profileId">The ID of the business profile.</param>
        /// <returns>An instance of <see cref="ICalraraPropertyBag{BusinessProfilePropertyBagModel}"/> containing business profile properties.</returns>
        ICalraraPropertyBag<BusinessProfilePropertyBagModel> GetPropertyBag(Guid profileId);

        /// <summary>
        /// Gets an <see cref="ICalraraPropertyBag{BusinessProfilePropertyBagModel}"/> for a business profile.
        /// </summary>
        /// <param name="profileId">The ID of the business profile.</param>
        /// <param name="path">The path of the business profile.</param> <see cref="BusinessProfilePath"/>
        /// <returns>An instance of <see cref="ICalraraPropertyBag{BusinessProfilePropertyBagModel}"/> containing business profile properties.</returns>
        ICalraraPropertyBag<BusinessProfilePropertyBagModel> GetPropertyBag(Guid profileId, string path);

        /// <summary>
        /// Gets an array of <see cref="BusinessProfilePath"/> by multiple profile ids.
        /// </summary>
        /// <param name="profileIds">Array of IDs</param>
        /// <returns>An instance of <see cref="IList{BusinessProfilePath}"/>.</returns>
        ValueTask<IList<BusinessProfilePath>> GetProfilePathsByProfileIdsAsync(IList<Guid> profileIds);

        /// <summary>
        /// Get All profile Titles for all languages
        /// </summary>
        /// <returns>An instance of <see cref="BusinessProfileWithProperties"/> containing titles for the param <see cref="LanguagePropertyName"/></returns>
        ValueTask<BusinessProfileWithProperties> GetAllLanguagePropertyValuesAsync();

        /// <summary>
        /// Gets any property value in a property bag we can use for the Theme pages on the frontend
        /// </summary>
        /// <returns>An instance of <see cref="IDictionary{BusinessProfileId, GetAnyPropertyInProfilePropertyBag}"/> containing property value for the param <see cref="propertyNameToGet"/></returns>
        ValueTask<IDictionary<Guid, T>> GetPropertiesInAllProfilePropertyBagsAsync<T>(T propertyToGet) where T : BusinessProfilePropertyBagModel;

        /// <summary>
        /// Gets the default language for a business profile. If no profile is specified - it will get the default tenant language
        /// </summary>
        /// <param name="profileId">The id of the business profile. If not specified will return default language for tenant</param>
        /// <returns>An instance of <see cref="Language"/>. If nt set will return the systems default value</returns>
        ValueTask<Language> GetDefaultBusinessProfileLanguageAsync(Guid? profileId);
    }
}
