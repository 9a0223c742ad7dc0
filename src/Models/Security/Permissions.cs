using Calrara.Fx.Models.Identities;
using System;
using System.Collections.Generic;

namespace Calrara.Fx.Models.Security
{
    /// <summary>
    /// A role an identity can be bound to.
    /// </summary>
    public class CalraraRole
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public CalraraRoleType RoleType { get; set; }

        /// <summary>
        /// Whoever holds the parent role holds this role too.
        /// </summary>
        public Guid? ParentRole { get; set; }

        /// <summary>
        /// Whoever holds a rule's role holds this role too, unless the overridden-rules identity is
        /// bound to this role for the resource.
        /// </summary>
        public List<CalraraRoleRule> Rules { get; set; } = new();

        /// <summary>
        /// The roles whose bindings a holder of this role may change.
        /// </summary>
        public List<Guid> EditableRoles { get; set; } = new();

        /// <summary>
        /// The full type name of the evaluator of a custom role's resource.
        /// </summary>
        public string ResourceEvaluatorType { get; set; }

        /// <summary>
        /// The extension that owns the role; none for the platform's own roles.
        /// </summary>
        public Guid? ExtensionId { get; set; }
    }

    /// <summary>
    /// A security rule of a role: the role that grants it.
    /// </summary>
    public class CalraraRoleRule
    {
        public Guid RoleId { get; set; }
    }

    /// <summary>
    /// How a role's resource is found: fixed for global and tenant roles, by an evaluator for custom roles.
    /// </summary>
    public enum CalraraRoleType
    {
        Global,
        Tenant,
        Custom
    }

    /// <summary>
    /// The resource a role was evaluated to for an identity.
    /// </summary>
    public class RoleEvaluationResult
    {
        public Guid RoleId { get; set; }

        public string Resource { get; set; }

        public Guid? AppInstanceId { get; set; }

        public RoleEvaluationResult ParentRoleResult { get; set; }

        public Dictionary<Guid, RoleEvaluationResult> SecurityRulesRoleResult { get; set; }

        public Dictionary<Guid, RoleEvaluationResult> EditableRolesResult { get; set; }
    }

    /// <summary>
    /// An identity bound to a role on a resource, in an app instance's scope or none.
    /// </summary>
    public class PermissionBinding
    {
        public Identity Identity { get; set; }

        public Guid RoleId { get; set; }

        public string Resource { get; set; }

        public Guid? AppInstanceId { get; set; }

        public PermissionBindingState State { get; set; }
    }

    /// <summary>
    /// Whether a binding was set for its identity itself or follows an inheritance mapping.
    /// </summary>
    public enum PermissionBindingState
    {
        Override,
        Inherit
    }

    /// <summary>
    /// Which bindings to read; a filter left null matches every binding.
    /// </summary>
    public class PermissionBindingsQueryInput
    {
        public List<Guid> RoleIds { get; set; }

        /// <summary>
        /// Compared without regard to case.
        /// </summary>
        public List<string> Resources { get; set; }

        public PermissionBindingsQueryScope Scope { get; set; }
    }

    /// <summary>
    /// The scopes to read bindings of: the one of no app instance and those of the given app instances.
    /// </summary>
    public class PermissionBindingsQueryScope
    {
        public bool IncludeNonAppInstanceScope { get; set; }

        public List<Guid> AppInstanceIds { get; set; } = new();
    }

    /// <summary>
    /// What a change of bindings changed.
    /// </summary>
    public class PermissionBindingsChangeInfo
    {
        public bool HasChanges { get; set; }

        /// <summary>
        /// True when bindings of no app instance changed.
        /// </summary>
        public bool? HaveNonAppInstanceScopes { get; set; }

        /// <summary>
        /// The app instances whose bindings changed.
        /// </summary>
        public List<Guid> AppInstanceIds { get; set; }
    }

    /// <summary>
    /// Bindings to add or update.
    /// </summary>
    public interface IPermissionBindingsUpdateInput
    {
        /// <summary>
        /// A binding already there (same identity, role, resource and scope) takes the given state.
        /// </summary>
        List<PermissionBinding> Bindings { get; }
    }

    /// <inheritdoc />
    public class PermissionBindingsUpdateInput : IPermissionBindingsUpdateInput
    {
        public List<PermissionBinding> Bindings { get; set; } = new();
    }

    /// <summary>
    /// A new state of existing bindings.
    /// </summary>
    public interface IPermissionBindingStateUpdateInput
    {
        Identity Identity { get; }

        List<Guid> RoleIds { get; }

        Guid? AppInstanceId { get; }

        PermissionBindingState State { get; }
    }

    /// <inheritdoc />
    public class PermissionBindingStateUpdateInput : IPermissionBindingStateUpdateInput
    {
        public Identity Identity { get; set; }

        public List<Guid> RoleIds { get; set; } = new();

        public Guid? AppInstanceId { get; set; }

        public PermissionBindingState State { get; set; }
    }

    /// <summary>
    /// The target identity inherits the source identity's bindings of the roles in a scope.
    /// </summary>
    public class PermissionInheritanceMappingInput
    {
        public Identity SourceIdentity { get; set; }

        public Identity TargetIdentity { get; set; }

        public List<Guid> RoleIds { get; set; } = new();

        public Guid? AppInstanceId { get; set; }
    }

    /// <summary>
    /// The identities to give roles, changed by the current identity, with the context the roles are
    /// evaluated in.
    /// </summary>
    public class RolePermissionSettingWithContextParam
    {
        public List<RolePermissionSetting> PermissionSettings { get; set; } = new();

        public PermissionContextParam PermissionContextParam { get; set; }
    }

    /// <summary>
    /// A role and every identity that is to hold it.
    /// </summary>
    public class RolePermissionSetting
    {
        public Guid RoleId { get; set; }

        public List<Identity> Identities { get; set; } = new();
    }

    /// <summary>
    /// The context params of a permission change, by name.
    /// </summary>
    public class PermissionContextParam
    {
        public Dictionary<string, object> AdditionalProperties { get; set; } = new();
    }
}
