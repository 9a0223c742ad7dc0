namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// An approval or rejection of an identity creation request.
    /// </summary>
    public class IdentityCreationRequestApproval
    {
    }
}
