namespace Calrara.Fx.Models.Blocks
{
    /// <summary>
    /// A block placed in a layout.
    /// </summary>
    public class Block
    {
    }
}
