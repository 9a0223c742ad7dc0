namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// The settings of one item of a tabbed section.
    /// </summary>
    public class TabbedSectionItemSettings
    {
    }
}
