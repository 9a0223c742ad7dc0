namespace Calrara.Fx.Models.Features
{
    /// <summary>
    /// A feature definition that can be activated.
    /// </summary>
    public class Feature
    {
    }
}
