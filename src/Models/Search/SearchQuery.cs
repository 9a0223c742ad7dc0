namespace Calrara.Fx.Models.Search
{
    /// <summary>
    /// A query against a search index.
    /// </summary>
    public class SearchQuery
    {
    }
}
