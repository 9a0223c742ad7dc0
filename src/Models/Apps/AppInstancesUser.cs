namespace Calrara.Fx.Models.Apps
{
    /// <summary>
    /// A user of app instances.
    /// </summary>
    public class AppInstancesUser
    {
    }
}
