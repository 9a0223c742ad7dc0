/*
 * Reads a raw setting through the abstract lookup that subclasses supply and converts it to the
 * requested type by serialising it to JSON and deserialising it again.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Calrara.Fx.Settings;

public abstract class SettingsServiceBase
{
  public abstract ValueTask<object?> GetSettingValueAsync(string key);

  public async ValueTask<T?> GetSettingValueAsync<T>(string key)
  {
    if (key is null or "") throw new ArgumentNullException("Setting key can't be null or empty.");

    object? value = await GetSettingValueAsync(key);

    if (value is not null)
    {
      return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
    }

    return default;
  }
}
