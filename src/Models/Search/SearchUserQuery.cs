namespace Calrara.Fx.Models.Search
{
    /// <summary>
    /// A query for search user identities.
    /// </summary>
    public class SearchUserQuery
    {
    }
}
