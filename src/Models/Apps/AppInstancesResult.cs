namespace Calrara.Fx.Models.Apps
{
    /// <summary>
    /// App instances found by a query.
    /// </summary>
    public class AppInstancesResult
    {
    }
}
