namespace Calrara.Fx.Models.VersionedLayouts
{
    /// <summary>
    /// Asks whether a layout url of an app is valid.
    /// </summary>
    public class AppScopedVersionedLayoutUrlValidationRequest
    {
    }
}
