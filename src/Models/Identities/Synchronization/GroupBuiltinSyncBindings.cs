namespace Calrara.Fx.Models.Identities.Synchronization
{
    /// <summary>
    /// How the built-in group properties are bound in a synchronization.
    /// </summary>
    public class GroupBuiltinSyncBindings
    {
    }
}
