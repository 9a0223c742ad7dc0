namespace Calrara.Fx.Models.Layouts
{
    /// <summary>
    /// A built layout.
    /// </summary>
    public class Layout
    {
    }
}
