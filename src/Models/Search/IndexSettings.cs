namespace Calrara.Fx.Models.Search
{
    /// <summary>
    /// The settings of a search index.
    /// </summary>
    public class IndexSettings
    {
    }
}
