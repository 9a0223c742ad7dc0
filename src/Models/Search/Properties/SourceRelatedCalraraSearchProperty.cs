namespace Calrara.Fx.Models.Search.Properties
{
    /// <summary>
    /// A search property tied to its source.
    /// </summary>
    public class SourceRelatedCalraraSearchProperty
    {
    }
}
