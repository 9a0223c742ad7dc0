namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// The detailed information of a persisted image.
    /// </summary>
    public class MediaPickerPersistedImageInformation
    {
    }
}
