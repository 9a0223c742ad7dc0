namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// A configured image scaling.
    /// </summary>
    public class MediaPickerImageScaling
    {
    }
}
