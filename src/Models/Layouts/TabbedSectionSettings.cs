namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// The settings of a tabbed section.
    /// </summary>
    public class TabbedSectionSettings
    {
    }
}
