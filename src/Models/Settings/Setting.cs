namespace Calrara.Fx.Models.Settings
{
    /// <summary>
    /// A stored setting.
    /// </summary>
    public class Setting
    {
    }
}
