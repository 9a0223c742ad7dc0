namespace Calrara.Fx.Models.Search
{
    /// <summary>
    /// One page of search results.
    /// </summary>
    public class PagedCalraraSearchResult<T>
    {
    }
}
