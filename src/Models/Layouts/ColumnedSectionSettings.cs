namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// The settings of a columned section.
    /// </summary>
    public class ColumnedSectionSettings
    {
    }
}
