namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// An image of the media picker.
    /// </summary>
    public class MediaPickerImage
    {
    }
}
