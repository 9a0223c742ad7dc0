namespace Calrara.Fx.Models.Search.Identities
{
    /// <summary>
    /// A user identity in search.
    /// </summary>
    public class SearchUserIdentity
    {
    }
}
