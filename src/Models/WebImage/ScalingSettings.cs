namespace Calrara.Fx.Models.WebImage
{
    /// <summary>
    /// How an image is scaled.
    /// </summary>
    public class ScalingSettings
    {
    }
}
