namespace Calrara.Fx.Models.Apps
{
    /// <summary>
    /// Input to an app instance being created.
    /// </summary>
    public class AppInstanceInputInfo
    {
    }
}
