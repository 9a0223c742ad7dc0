namespace Calrara.Fx.Models.VersionedLayouts
{
    /// <summary>
    /// The latest version references of a layout definition.
    /// </summary>
    public class LatestReferenceResponse
    {
    }
}
