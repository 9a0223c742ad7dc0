namespace Calrara.Fx.Models.VersionedLayouts
{
    /// <summary>
    /// Maps display breakpoints to the alternate layouts shown at them.
    /// </summary>
    public class DisplayBreakpointVersionedAlternateLayoutMapping
    {
    }
}
