namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// A request to create an identity, waiting for approval.
    /// </summary>
    public class IdentityCreationRequest
    {
    }
}
