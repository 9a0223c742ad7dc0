namespace Calrara.Fx.Models.Identities.Synchronization
{
    /// <summary>
    /// How the built-in user properties are bound in a synchronization.
    /// </summary>
    public class UserBuiltinSyncBindings
    {
    }
}
