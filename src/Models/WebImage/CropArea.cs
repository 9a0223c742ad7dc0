namespace Calrara.Fx.Models.WebImage
{
    /// <summary>
    /// The area of an image to crop.
    /// </summary>
    public class CropArea
    {
    }
}
