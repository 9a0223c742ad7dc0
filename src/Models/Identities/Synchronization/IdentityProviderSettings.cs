namespace Calrara.Fx.Models.Identities.Synchronization
{
    /// <summary>
    /// The settings of an identity provider.
    /// </summary>
    public class IdentityProviderSettings
    {
    }
}
