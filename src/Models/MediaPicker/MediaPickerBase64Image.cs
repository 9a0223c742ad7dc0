namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// An image given as a Base64 string.
    /// </summary>
    public class MediaPickerBase64Image
    {
    }
}
