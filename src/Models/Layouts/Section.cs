namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// A section of a layout with its settings.
    /// </summary>
    public class Section<TSettings>
    {
    }
}
