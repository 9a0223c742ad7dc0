namespace Calrara.Fx.Models.Identities.Synchronization
{
    /// <summary>
    /// The log of one identity provider run.
    /// </summary>
    public class IdentityProviderRunLog
    {
    }
}
