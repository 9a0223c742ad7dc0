namespace Calrara.Fx.Models.VersionedLayouts
{
    /// <summary>
    /// The definition of a versioned layout.
    /// </summary>
    public class VersionedLayoutDefinition
    {
    }
}
