namespace Calrara.Fx.Models.CalraraCloudSyncTracking
{
    /// <summary>
    /// One tracked run of a sync definition.
    /// </summary>
    public class CalraraCloudSyncTrackingInstance
    {
    }
}
