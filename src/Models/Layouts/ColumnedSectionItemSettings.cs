namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// The settings of one item of a columned section.
    /// </summary>
    public class ColumnedSectionItemSettings
    {
    }
}
