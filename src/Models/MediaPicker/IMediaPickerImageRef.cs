namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// A reference to a stored media picker image.
    /// </summary>
    public interface IMediaPickerImageRef
    {
    }
}
