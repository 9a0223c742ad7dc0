using Calrara.Fx.Models.Language;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.MultilingualTexts
{
    /// <summary>
    /// Helpers for multilingual string processing.
    /// </summary>
    public interface IMultilingualHelper
    {
        /// <summary>
        /// Gets the default value of the multilingual string object
        /// </summary>
        /// <param name="multilingualString">Instance of multilingual string to process.</param>
        /// <param name="profileId">(Optional) Id of the user profile from where the setting has to be fetched. </param>
        /// <returns>Raw multilingual default value</returns>
        ValueTask<string> GetDafaultValue(MultilingualString multilingualString, Guid? profileId);

        /// <summary>
        /// Gets the selected language value of the passed multilingual string object
        /// </summary>
        /// <param name="multilingualString">Instance of multilingual string to process.</param>
        /// <param name="desiredlanguage">The desared language to get the localized value</param>
        /// <param name="profileId">(Optional) Id of the user profile from where the setting has to be taken. </param>
        /// <returns>Raw multilingual localized value</returns> 
        ValueTask<string> GetValue(MultilingualString multilingualString, LanguageTag desiredlanguage, Guid? profileId);

        /// <summary>
        /// Get the settings for tenant.
        /// </summary>
        ValueTask<MultilingualSettings> GetTenantSettingsAsync();

        /// <summary>
        /// Get the settings for profile
        /// </summary>
        /// <param name="profileId">The profile id</param>
        ValueTask<MultilingualSettings> GetProfileSettingsAsync(Guid profileId);
    }
}
