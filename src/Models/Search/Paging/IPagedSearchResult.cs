namespace Calrara.Fx.Models.Search.Paging
{
    /// <summary>
    /// One page of search results.
    /// </summary>
    public interface IPagedSearchResult<TIndexedDocument>
    {
    }
}
