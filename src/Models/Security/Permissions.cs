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
        /// <summary>
        /// The role's id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The role's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// How the role's resource is found.
        /// </summary>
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
        /// <summary>
        /// The role whose holders hold the rule's role.
        /// </summary>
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
        /// <summary>
        /// The evaluated role.
        /// </summary>
        public Guid RoleId { get; set; }

        /// <summary>
        /// What the role applies to: "Global", "Tenant" or, for a custom role, its evaluator's resource in lower case.
        /// </summary>
        public string Resource { get; set; }

        /// <summary>
        /// The app instance the resource belongs to, if any.
        /// </summary>
        public Guid? AppInstanceId { get; set; }

        /// <summary>
        /// The evaluation of the parent role, if it has one.
        /// </summary>
        public RoleEvaluationResult ParentRoleResult { get; set; }

        /// <summary>
        /// The evaluations of the roles of its rules, by role id.
        /// </summary>
        public Dictionary<Guid, RoleEvaluationResult> SecurityRulesRoleResult { get; set; }

        /// <summary>
        /// The evaluations of its editable roles, by role id.
        /// </summary>
        public Dictionary<Guid, RoleEvaluationResult> EditableRolesResult { get; set; }
    }

    /// <summary>
    /// An identity bound to a role on a resource, in an app instance's scope or none.
    /// </summary>
    public class PermissionBinding
    {
        /// <summary>
        /// The bound identity: a user, anonymous identity, group or dynamic group.
        /// </summary>
        public Identity Identity { get; set; }

        /// <summary>
        /// The role the identity holds.
        /// </summary>
        public Guid RoleId { get; set; }

        /// <summary>
        /// The resource the identity holds the role on.
        /// </summary>
        public string Resource { get; set; }

        /// <summary>
        /// The app instance whose scope the binding is in; none for the scope of no app instance.
        /// </summary>
        public Guid? AppInstanceId { get; set; }

        /// <summary>
        /// Whether the binding is the identity's own or inherited.
        /// </summary>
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
        /// <summary>
        /// The roles of the bindings.
        /// </summary>
        public List<Guid> RoleIds { get; set; }

        /// <summary>
        /// Compared without regard to case.
        /// </summary>
        public List<string> Resources { get; set; }

        /// <summary>
        /// The scopes of the bindings.
        /// </summary>
        public PermissionBindingsQueryScope Scope { get; set; }
    }

    /// <summary>
    /// The scopes to read bindings of: the one of no app instance and those of the given app instances.
    /// </summary>
    public class PermissionBindingsQueryScope
    {
        /// <summary>
        /// Whether the bindings of no app instance are read.
        /// </summary>
        public bool IncludeNonAppInstanceScope { get; set; }

        /// <summary>
        /// The app instances whose bindings are read.
        /// </summary>
        public List<Guid> AppInstanceIds { get; set; } = new();
    }

    /// <summary>
    /// What a change of bindings changed.
    /// </summary>
    public class PermissionBindingsChangeInfo
    {
        /// <summary>
        /// True when any binding changed.
        /// </summary>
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
        /// <inheritdoc />
        public List<PermissionBinding> Bindings { get; set; } = new();
    }

    /// <summary>
    /// A new state of existing bindings.
    /// </summary>
    public interface IPermissionBindingStateUpdateInput
    {
        /// <summary>
        /// The identity whose bindings change.
        /// </summary>
        Identity Identity { get; }

        /// <summary>
        /// The roles of the bindings.
        /// </summary>
        List<Guid> RoleIds { get; }

        /// <summary>
        /// The app instance whose scope the bindings are in; none for the scope of no app instance.
        /// </summary>
        Guid? AppInstanceId { get; }

        /// <summary>
        /// The new state.
        /// </summary>
        PermissionBindingState State { get; }
    }

    /// <inheritdoc />
    public class PermissionBindingStateUpdateInput : IPermissionBindingStateUpdateInput
    {
        /// <inheritdoc />
        public Identity Identity { get; set; }

        /// <inheritdoc />
        public List<Guid> RoleIds { get; set; } = new();

        /// <inheritdoc />
        public Guid? AppInstanceId { get; set; }

        /// <inheritdoc />
        public PermissionBindingState State { get; set; }
    }

    /// <summary>
    /// The target identity inherits the source identity's bindings of the roles in a scope.
    /// </summary>
    public class PermissionInheritanceMappingInput
    {
        /// <summary>
        /// The identity whose bindings are inherited.
        /// </summary>
        public Identity SourceIdentity { get; set; }

        /// <summary>
        /// The identity that inherits them.
        /// </summary>
        public Identity TargetIdentity { get; set; }

        /// <summary>
        /// The roles of the bindings.
        /// </summary>
        public List<Guid> RoleIds { get; set; } = new();

        /// <summary>
        /// The app instance whose scope the bindings are in; none for the scope of no app instance.
        /// </summary>
        public Guid? AppInstanceId { get; set; }
    }

    /// <summary>
    /// The identities to give roles, changed by the current identity, with the context the roles are
    /// evaluated in.
    /// </summary>
    public class RolePermissionSettingWithContextParam
    {
        /// <summary>
        /// The roles and their identities.
        /// </summary>
        public List<RolePermissionSetting> PermissionSettings { get; set; } = new();

        /// <summary>
        /// The context params the roles are evaluated with, if any.
        /// </summary>
        public PermissionContextParam PermissionContextParam { get; set; }
    }

    /// <summary>
    /// A role and every identity that is to hold it.
    /// </summary>
    public class RolePermissionSetting
    {
        /// <summary>
        /// The role.
        /// </summary>
        public Guid RoleId { get; set; }

        /// <summary>
        /// Every identity that is to hold the role; no other keeps it.
        /// </summary>
        public List<Identity> Identities { get; set; } = new();
    }

    /// <summary>
    /// The context params of a permission change, by name.
    /// </summary>
    public class PermissionContextParam
    {
        /// <summary>
        /// The params; each value is used as its text.
        /// </summary>
        public Dictionary<string, object> AdditionalProperties { get; set; } = new();
    }
}
