namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// Changes to an identity creation request.
    /// </summary>
    public class IdentityCreationRequestUpdate
    {
    }
}
