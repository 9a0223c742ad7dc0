namespace Calrara.Fx.Models.VersionedLayouts
{
    /// <summary>
    /// The result of publishing a layout definition.
    /// </summary>
    public class LayoutPublishingResponse
    {
    }
}
