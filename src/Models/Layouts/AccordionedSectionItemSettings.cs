namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// The settings of one item of a accordioned section.
    /// </summary>
    public class AccordionedSectionItemSettings
    {
    }
}
