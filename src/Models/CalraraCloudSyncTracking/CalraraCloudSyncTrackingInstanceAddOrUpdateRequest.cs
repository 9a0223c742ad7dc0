namespace Calrara.Fx.Models.CalraraCloudSyncTracking
{
    /// <summary>
    /// Asks to add or update the tracked run of a sync definition.
    /// </summary>
    public class CalraraCloudSyncTrackingInstanceAddOrUpdateRequest
    {
    }
}
