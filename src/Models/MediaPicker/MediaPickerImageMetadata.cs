namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// Metadata of a media picker image.
    /// </summary>
    public class MediaPickerImageMetadata
    {
    }
}
