namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// An item of a layout.
    /// </summary>
    public class LayoutItem
    {
    }
}
