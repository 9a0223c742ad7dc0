namespace Calrara.Fx.Models.Settings
{
    /// <summary>
    /// A setting's plain text key and whether its value is encrypted.
    /// </summary>
    public class SettingKeyInformation
    {
    }
}
