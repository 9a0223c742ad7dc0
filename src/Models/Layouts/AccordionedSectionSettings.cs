namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// The settings of a accordioned section.
    /// </summary>
    public class AccordionedSectionSettings
    {
    }
}
