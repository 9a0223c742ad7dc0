namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// The answer to a created identity creation request.
    /// </summary>
    public class IdentityCreationRequestCreatedResponse
    {
    }
}
