using Calrara.Fx.Caching;
using Calrara.Fx.Models.Localization;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Localization
{
    /// <summary>
    /// Provides the specified tenant's current-language-specific localization resources.
    /// </summary>
    public interface ILocalizationProvider
    {
        /// <summary>
        /// Gets the specified localization value for the given tenant.
        /// </summary>
        /// <param name="lcid">(optional) An LCID indicating a specific language. If not provided, an LCID for the request culture is used.</param>
        ValueTask<string> GetLocalizedValueAsync(string localizedKey, uint? lcid = null);

        /// <summary>
        /// Gets the userdefined localization properties for the given tenant
        /// </summary>
        ValueTask<IEnumerable<UserdefinedLocalizationProperty>> GetUserdefinedLocalizationPropertiesAsync();
    }

    /// <summary>
    /// Gives the localization provider its cache, the cache key and the conversion of raw
    /// localization data.
    /// </summary>
    public interface ILocalizationProviderCacheHandler
    {
        /// <summary>
        /// Cache that stores the converted localization resources.
        /// </summary>
        ICalraraCache GetCache();
        /// <summary>
        /// Key under which the converted resources are stored, so every caller must use this key.
        /// </summary>
        string GetLocalizationCacheKey();
        /// <summary>
        /// Converts data keyed by int into an outer dictionary keyed by uint language id, each
        /// mapping keys to localized texts.
        /// </summary>
        Dictionary<uint, Dictionary<string, string>> GetLocalizationResources(Dictionary<int, CalraraLocalizationData> localizationDictionary);
    }
}
