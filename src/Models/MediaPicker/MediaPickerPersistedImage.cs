namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// A media picker image persisted in storage.
    /// </summary>
    public class MediaPickerPersistedImage
    {
    }
}
