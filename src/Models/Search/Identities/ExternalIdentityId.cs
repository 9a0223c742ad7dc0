namespace Calrara.Fx.Models.Search.Identities
{
    /// <summary>
    /// The external id of a search user.
    /// </summary>
    public class ExternalIdentityId
    {
    }
}
