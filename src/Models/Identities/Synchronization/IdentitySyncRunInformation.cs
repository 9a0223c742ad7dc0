namespace Calrara.Fx.Models.Identities.Synchronization
{
    /// <summary>
    /// What starts an identity synchronization run.
    /// </summary>
    public class IdentitySyncRunInformation
    {
    }
}
