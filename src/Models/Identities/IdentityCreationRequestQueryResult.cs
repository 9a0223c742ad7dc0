namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// The identity creation requests a query found.
    /// </summary>
    public class IdentityCreationRequestQueryResult
    {
    }
}
