namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// Tells a storage provider where an image is stored.
    /// </summary>
    public class MediaPickerStorageProviderContext
    {
    }
}
