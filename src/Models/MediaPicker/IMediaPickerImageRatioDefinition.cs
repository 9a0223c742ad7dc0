namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// Defines an image ratio.
    /// </summary>
    public interface IMediaPickerImageRatioDefinition
    {
    }
}
