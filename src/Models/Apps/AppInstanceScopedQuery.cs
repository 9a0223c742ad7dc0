namespace Calrara.Fx.Models.Apps
{
    /// <summary>
    /// A scoped query for app instances.
    /// </summary>
    public class AppInstanceScopedQuery
    {
    }
}
