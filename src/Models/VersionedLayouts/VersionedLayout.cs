namespace Calrara.Fx.Models.VersionedLayouts
{
    /// <summary>
    /// A layout whose definition is versioned.
    /// </summary>
    public class VersionedLayout
    {
    }
}
