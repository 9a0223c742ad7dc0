namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// The state of an identity creation request's e-mail confirmation.
    /// </summary>
    public class IdentityCreationRequestConfirmEmailResult
    {
    }
}
