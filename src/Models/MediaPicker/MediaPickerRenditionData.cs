namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// The data of one image rendition.
    /// </summary>
    public class MediaPickerRenditionData
    {
    }
}
