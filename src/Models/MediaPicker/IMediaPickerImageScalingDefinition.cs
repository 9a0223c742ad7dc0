namespace Calrara.Fx.Models.MediaPicker
{
    /// <summary>
    /// Defines an image scaling.
    /// </summary>
    public interface IMediaPickerImageScalingDefinition
    {
    }
}
