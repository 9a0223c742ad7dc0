namespace Calrara.Fx.Models.VersionedLayouts
{
    /// <summary>
    /// Asks to create a versioned layout.
    /// </summary>
    public class VersionedLayoutCreationRequest
    {
    }
}
