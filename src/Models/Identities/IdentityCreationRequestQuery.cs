namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// A query for identity creation requests.
    /// </summary>
    public class IdentityCreationRequestQuery
    {
    }
}
