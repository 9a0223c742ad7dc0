namespace Calrara.Fx.Models.Search
{
    /// <summary>
    /// The results of a search.
    /// </summary>
    public interface ISearchResult<TIndexedDocument>
    {
    }
}
