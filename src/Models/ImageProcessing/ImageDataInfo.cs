namespace Calrara.Fx.Models.ImageProcessing
{
    /// <summary>
    /// An image encoded as a Base64 string with its width and height.
    /// </summary>
    public class ImageDataInfo
    {
    }
}
