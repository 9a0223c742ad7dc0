namespace Calrara.Fx.Models.Identities.Synchronization
{
    /// <summary>
    /// The auto failover settings of an identity provider.
    /// </summary>
    public class IdentityProviderAutoFailoverSettings
    {
    }
}
