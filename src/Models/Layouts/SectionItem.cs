namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// An item of a section (a column, tab, accordion or stepper) with its settings.
    /// </summary>
    public class SectionItem<TSettings>
    {
    }
}
