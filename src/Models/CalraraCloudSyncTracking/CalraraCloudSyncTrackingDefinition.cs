namespace Calrara.Fx.Models.CalraraCloudSyncTracking
{
    /// <summary>
    /// A tracked sync definition.
    /// </summary>
    public class CalraraCloudSyncTrackingDefinition
    {
    }
}
