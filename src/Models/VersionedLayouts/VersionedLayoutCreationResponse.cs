namespace Calrara.Fx.Models.VersionedLayouts
{
    /// <summary>
    /// The result of creating a versioned layout.
    /// </summary>
    public class VersionedLayoutCreationResponse
    {
    }
}
