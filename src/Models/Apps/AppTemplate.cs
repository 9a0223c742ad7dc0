namespace Calrara.Fx.Models.Apps
{
    /// <summary>
    /// An application template.
    /// </summary>
    public class AppTemplate
    {
    }
}
