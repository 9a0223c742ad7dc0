namespace Calrara.Fx.Models.Search.Paging
{
    /// <summary>
    /// Points to the next page of a paged search.
    /// </summary>
    public interface IPagedSearchResultToken
    {
    }
}
