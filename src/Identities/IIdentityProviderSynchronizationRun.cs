namespace Calrara.Fx.Identities
{
    /// <summary>
    /// One synchronization run of an identity provider.
    /// </summary>
    public interface IIdentityProviderSynchronizationRun
    {
    }
}
