namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// The settings of a stepped section.
    /// </summary>
    public class SteppedSectionSettings
    {
    }
}
