using Calrara.Fx.Models.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Settings
{
    /// <summary>
    /// Represents the settings service of calrara instance
    /// </summary>
    public interface ISettingsService
    {
        /// <summary>
        /// Add or update setting
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        ValueTask AddUpdateValueAsync(Setting setting);

        /// <summary>
        /// Get setting vlaue by key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        ValueTask<object> GetSettingValueAsync(string key);

        /// <summary>
        /// Get setting by key
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <returns></returns>
        ValueTask<T> GetSettingValueAsync<T>(string key);

        /// <summary>
        /// Returns a dictionary of SHA1 hash of the keys mapped with the key & the actual plain text key with isEncrypted state of the value
        /// </summary>
        /// <returns></returns>
        ValueTask<Dictionary<string, SettingKeyInformation>> GetKeyHashWithKeyInformationAsync();

        /// <summary>
        /// Delete setting by key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        [System.Obsolete]
        ValueTask DeleteSettingAsync(string key);
    }
}
