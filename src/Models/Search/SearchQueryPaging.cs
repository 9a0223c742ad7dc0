namespace Calrara.Fx.Models.Search
{
    /// <summary>
    /// A search query with its paging, one of a batch.
    /// </summary>
    public class SearchQueryPaging
    {
    }
}
