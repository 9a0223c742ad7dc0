namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// A configured image ratio.
    /// </summary>
    public class MediaPickerImageRatio
    {
    }
}
