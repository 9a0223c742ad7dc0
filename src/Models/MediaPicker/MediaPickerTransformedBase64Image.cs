namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// A transformed image given as a Base64 string.
    /// </summary>
    public class MediaPickerTransformedBase64Image
    {
    }
}
