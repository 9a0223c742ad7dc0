namespace Calrara.Fx.Models.Search.Properties
{
    /// <summary>
    /// The source that user properties come from.
    /// </summary>
    public class PropertySource
    {
    }
}
