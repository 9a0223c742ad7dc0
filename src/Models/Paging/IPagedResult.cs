namespace Calrara.Fx.Models.Paging
{
    /// <summary>
    /// A page of results with the token for the next page.
    /// </summary>
    public interface IPagedResult<TResult, TToken>
    {
    }
}
