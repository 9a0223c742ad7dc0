namespace Calrara.Fx.Models.Features
{
    /// <summary>
    /// An activated instance of a feature.
    /// </summary>
    public class FeatureInstance
    {
    }
}
