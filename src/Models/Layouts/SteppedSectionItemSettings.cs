namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// The settings of one item of a stepped section.
    /// </summary>
    public class SteppedSectionItemSettings
    {
    }
}
