namespace Calrara.Fx.Models.Apps
{
    /// <summary>
    /// A query for app instances.
    /// </summary>
    public class AppInstanceQuery
    {
    }
}
