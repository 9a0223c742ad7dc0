namespace Calrara.Fx.Models.Apps
{
    /// <summary>
    /// App instances found by a scoped query.
    /// </summary>
    public class AppInstancesScopedQueryResult
    {
    }
}
