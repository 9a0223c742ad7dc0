namespace Calrara.Fx.Models.VersionedLayouts
{
    /// <summary>
    /// An alternate layout of a versioned layout.
    /// </summary>
    public class VersionedAlternateLayout
    {
    }
}
