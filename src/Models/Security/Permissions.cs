namespace Calrara.Fx.Models.Security
{
    /// <summary>
    /// A role an identity can be bound to.
    /// </summary>
    public class CalraraRole
    {
    }

    /// <summary>
    /// The resource a role was evaluated to for an identity.
    /// </summary>
    public class RoleEvaluationResult
    {
    }

    /// <summary>
    /// An identity bound to a role.
    /// </summary>
    public class PermissionBinding
    {
    }

    /// <summary>
    /// Which bindings to read.
    /// </summary>
    public class PermissionBindingsQueryInput
    {
    }

    /// <summary>
    /// What a change of bindings changed.
    /// </summary>
    public class PermissionBindingsChangeInfo
    {
    }

    /// <summary>
    /// Bindings to add or update.
    /// </summary>
    public interface IPermissionBindingsUpdateInput
    {
    }

    /// <summary>
    /// A new state of existing bindings.
    /// </summary>
    public interface IPermissionBindingStateUpdateInput
    {
    }

    /// <summary>
    /// Permission inheritance from one scope to another.
    /// </summary>
    public class PermissionInheritanceMappingInput
    {
    }
}
