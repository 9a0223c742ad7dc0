namespace Calrara.Fx.Models.Identities.Synchronization
{
    /// <summary>
    /// The synchronization state an identity provider keeps.
    /// </summary>
    public class IdentityProviderSyncState
    {
    }
}
