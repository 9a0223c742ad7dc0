namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// A request for the e-mail confirmation status of an identity creation request.
    /// </summary>
    public class IdentityEmailConfirmationRequest
    {
    }
}
