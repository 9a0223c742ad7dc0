using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Utilities;

using Microsoft.Extensions.Logging;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Default implementation of <see cref="IRoleResourceResolver"/>.
    /// </summary>
    public class DefaultRoleResourceResolver : IRoleResourceResolver
    {
        ILogger<DefaultRoleResourceResolver> Logger { get; }

        /// <summary>
        /// Constructs a new instance of the resolver
        /// </summary>
        /// <param name="roleEvaluatorResolver">Instance of <see cref="IRoleEvaluatorResolver"/></param>
        /// <param name="logger"><see cref="ILogger"/></param>
        public DefaultRoleResourceResolver(IRoleEvaluatorResolver roleEvaluatorResolver, ILogger<DefaultRoleResourceResolver> logger)
        {
            Logger = logger;
            _roleEvaluatorResolver = roleEvaluatorResolver;
        }
        private IRoleEvaluatorResolver _roleEvaluatorResolver;
        /// <summary>
        /// The roles being resolved on the current walk, from the outer call down to this one.
        /// </summary>
        private readonly AsyncLocal<ImmutableHashSet<Guid>> _rolesOnPath = new();

        /// <summary>
        /// Default implementation of <see cref="IRoleResourceResolver"/>. 
        /// </summary>
        /// <param name="role">Current role</param>
        /// <param name="apiRolesDictionary">Global dictionary for all roles loaded from API</param>
        /// <param name="context">(OPTIONAL) A dictionary of values, in this case all param values for the role will be fetched from this</param>
        /// <returns></returns>
        public async ValueTask<RoleEvaluationResult?> GetResourceInfoAsync(CalraraRole role, Dictionary<Guid, CalraraRole> apiRolesDictionary, Dictionary<string, string> context = null)
        {
            RoleEvaluationResult? result = null;
            // A role met again below itself (A to B to A, through parents, rules or editable
            // roles) closes a cycle and resolves to nothing there.
            var path = _rolesOnPath.Value ?? ImmutableHashSet<Guid>.Empty;
            if (path.Contains(role.Id))
                return null;
            _rolesOnPath.Value = path.Add(role.Id);

            try
            {
                // Only Global, Tenant and Custom roles produce a result; any other type returns
                // null and skips the parent, rule and editable lookups.
                switch (role.RoleType)
                {
                    case CalraraRoleType.Global:
                        result = await GetGlobalRoleResourceAsync(role, apiRolesDictionary, context);
                        break;
                    case CalraraRoleType.Tenant:
                        result = await GetTenantRoleResourceAsync(role, apiRolesDictionary, context);
                        break;
                    case CalraraRoleType.Custom:
                        result = await GetCustomRoleResourceAsync(role, apiRolesDictionary, context);
                        break;
                    default:
                        result = null;
                        break;
                }
                // Parent, rule and editable results are attached only when the role itself
                // resolved; a custom role whose evaluator yields no resource drops its whole
                // subtree.
                if (result != null)
                {
                    // This recurses through GetResourceInfoAsync, which ends a cycle such as A
                    // to B to A at its second A.
                    result.ParentRoleResult = await GetParentRoleResourceAsync(role, apiRolesDictionary, context);
                    if (result.ParentRoleResult != null)
                    {
                        // Indexing throws KeyNotFoundException when the parent result's role is
                        // not in the dictionary; the catch below then returns the partly filled
                        // result.
                        _ = apiRolesDictionary[result.ParentRoleResult.RoleId];
                    }
                    // Rules and editable roles are resolved after the parent, each with its own
                    // recursive walk, so a role reachable by several paths is evaluated once per
                    // path.
                    result.SecurityRulesRoleResult = await GetSecurityRulesRoleResourceAsync(role, apiRolesDictionary, context);
                    result.EditableRolesResult = await GetEditableRolesResourceAsync(role, apiRolesDictionary, context);
                }
                return result;
            }
            catch(Exception ex)
            {
                Logger.LogError(ex, $"Error when get resource for role {role.Name}");
                return result;
            }
        }

        /// <summary>
        /// Gets the role resource for a global role
        /// </summary>
        /// <param name="role">The current global role</param>
        /// <param name="apiRolesDictionary">An global dictionary of all api roles</param>
        /// <param name="context">A dictionary of values</param>
        /// <returns></returns>
        protected virtual async ValueTask<RoleEvaluationResult?> GetGlobalRoleResourceAsync(CalraraRole role, Dictionary<Guid, CalraraRole> apiRolesDictionary, Dictionary<string,string> context = null)
        {
            // The resource is fixed per role type and does not depend on the context or the
            // evaluator.
            return await new ValueTask<RoleEvaluationResult?>(new RoleEvaluationResult()
            {
                RoleId = role.Id,
                Resource = SecurityUtils.GetCalraraGlobalRoleResource()
            });
        }

        /// <summary>
        /// Gets the role resource for tenant role
        /// </summary>
        /// <param name="role">The current tenant role</param>
        /// <param name="apiRolesDictionary">An global dictionary of all api roles</param>
        /// <param name="context">A dictionary of values</param>
        /// <returns></returns>
        protected virtual async ValueTask<RoleEvaluationResult?> GetTenantRoleResourceAsync(CalraraRole role, Dictionary<Guid, CalraraRole> apiRolesDictionary, Dictionary<string,string> context = null)
        {
            return await new ValueTask<RoleEvaluationResult?>(new RoleEvaluationResult()
            {
                RoleId = role.Id,
                Resource = SecurityUtils.GetCalraraTenantRoleResource()
            });
        }

        /// <summary>
        /// Gets the role resource for custom role
        /// </summary>
        /// <param name="role">The current custom role</param>
        /// <param name="apiRolesDictionary">An global dictionary of all api roles</param>
        /// <param name="context">(OPTIONAL) A dictionary of values, in this case all param values for the role will be fetched from this</param>
        /// <returns></returns>
        protected virtual async ValueTask<RoleEvaluationResult?> GetCustomRoleResourceAsync(CalraraRole role, Dictionary<Guid, CalraraRole> apiRolesDictionary, Dictionary<string, string> context = null)
        {
            //Get resource from Evaluator
            var resource = await GetCustomRoleResourceFromEvaluatorAsync(role, context);

            //Get connected app instance if any
            var appInstanceId = await GetCustomRoleAppInstanceIdFromEvaluatorAsync(role, context);

            // An empty or whitespace resource is treated as no resource, so the role yields null
            // even if an app instance Id was found.
            if (!String.IsNullOrWhiteSpace(resource))
            {
                return new RoleEvaluationResult()
                {
                    RoleId = role.Id,
                    Resource = resource,
                    AppInstanceId = appInstanceId
                };
            }
            return null;
        }

        /// <summary>
        /// Gets the role resource for parent role
        /// <para>This method is always called and resolved for every kind of role types</para>
        /// </summary>
        /// <param name="role">The current role</param>
        /// <param name="apiRolesDictionary">An global dictionary of all api roles</param>
        /// <param name="context">A dictionary of values</param>
        /// <returns></returns>
        protected virtual async ValueTask<RoleEvaluationResult?> GetParentRoleResourceAsync(CalraraRole role, Dictionary<Guid, CalraraRole> apiRolesDictionary, Dictionary<string, string> context = null)
        {
            // The parent is resolved only when it is set, differs from the role itself and exists
            // in the dictionary; otherwise null is returned and no error is raised.
            if (role.ParentRole != null && role.ParentRole.Value != role.Id && apiRolesDictionary.ContainsKey(role.ParentRole.Value))
            {
                var parentRole = apiRolesDictionary[role.ParentRole.Value];
                return await GetResourceInfoAsync(parentRole, apiRolesDictionary, context);
            }
            return null;
        }

        /// <summary>
        /// Gets the role resource for all custom rules
        /// <para>This method is always called and resolved for every kind of role types</para>
        /// </summary>
        /// <param name="role">The current role</param>
        /// <param name="apiRolesDictionary">An global dictionary of all api roles</param>
        /// <param name="context">A dictionary of values</param>
        /// <returns></returns>
        protected virtual async ValueTask<Dictionary<Guid, RoleEvaluationResult>> GetSecurityRulesRoleResourceAsync(CalraraRole role, Dictionary<Guid, CalraraRole> apiRolesDictionary, Dictionary<string, string> context = null)
        {
            Dictionary<Guid, RoleEvaluationResult> result = new Dictionary<Guid, RoleEvaluationResult>();
            if (role.Rules != null && role.Rules.Count > 0)
            {
                foreach (var rule in role.Rules)
                {
                    // A rule is skipped when it points back to the role, repeats a role already
                    // collected, or names a role not in the dictionary. Rules whose role resolves
                    // to null are left out of the result.
                    if (rule.RoleId != role.Id && !result.ContainsKey(rule.RoleId) && apiRolesDictionary.ContainsKey(rule.RoleId))
                    {
                        var resourceInfo = await GetResourceInfoAsync(apiRolesDictionary[rule.RoleId], apiRolesDictionary, context);
                        if (resourceInfo != null)
                        {
                            result.Add(rule.RoleId, resourceInfo);
                        }
                    }
                }
            }
            // Returns an empty dictionary, never null, when there are no rules or none resolve.
            return result;
        }


        /// <summary>
        /// Gets the role resource for all editable roles
        /// <para>This method is always called and resolved for every kind of role types</para>
        /// </summary>
        /// <param name="role">The current role</param>
        /// <param name="apiRolesDictionary">An global dictionary of all api roles</param>
        /// <param name="context">A dictionary of values</param>
        /// <returns></returns>
        protected virtual async ValueTask<Dictionary<Guid, RoleEvaluationResult>> GetEditableRolesResourceAsync(CalraraRole role, Dictionary<Guid, CalraraRole> apiRolesDictionary, Dictionary<string, string> context = null)
        {
            Dictionary<Guid, RoleEvaluationResult> result = new Dictionary<Guid, RoleEvaluationResult>();
            if (role.EditableRoles != null && role.EditableRoles.Count > 0)
            {
                foreach (var roleId in role.EditableRoles)
                {
                    // Same filtering as for rules: self-references, duplicates and unknown Ids are
                    // skipped, and roles that resolve to null are omitted.
                    if (roleId != role.Id && !result.ContainsKey(roleId) && apiRolesDictionary.ContainsKey(roleId))
                    {
                        var resourceInfo = await GetResourceInfoAsync(apiRolesDictionary[roleId], apiRolesDictionary, context);
                        if (resourceInfo != null)
                        {
                            result.Add(roleId, resourceInfo);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the resource for a custom role from <see cref="IRoleEvaluatorResolver"/>
        /// </summary>
        /// <param name="role">The current role</param>
        /// <param name="context">An context dictionary</param>
        /// <returns></returns>
        protected virtual async ValueTask<string?> GetCustomRoleResourceFromEvaluatorAsync(CalraraRole role, Dictionary<string, string> context)
        {
            string? result = null;
            // When no evaluator is registered for the role's evaluator type, the result stays
            // null, which makes the custom role unresolved.
            var evaluator = _roleEvaluatorResolver.TryGetEvaluator<IRoleResourceEvaluator>(role.ResourceEvaluatorType);
            if (evaluator != null)
            {
                // Without a context the evaluator resolves its parameters itself; with one, the
                // context overload fills in only the missing values.
                if (context == null)
                {
                    result = await evaluator.GetRoleResourceAsync();
                }
                else
                {
                    result = await evaluator.GetRoleResourceAsync(context);
                }
            }
            // Resources are lower-cased so comparisons against them do not depend on how the
            // evaluator cased its output.
            return result?.ToLower();
        }


        /// <summary>
        /// Gets the connected App Instance Id for custom role from <see cref="IRoleEvaluatorResolver"/>
        /// </summary>
        /// <param name="role">The current role</param>
        /// <param name="context">An context dictionary</param>
        /// <returns></returns>
        protected virtual async ValueTask<Guid?> GetCustomRoleAppInstanceIdFromEvaluatorAsync(CalraraRole role, Dictionary<string, string> context)
        {
            Guid? result = null;
            // The evaluator is looked up a second time rather than shared with the resource call,
            // so two separate lookups happen for each custom role.
            var evaluator = _roleEvaluatorResolver.TryGetEvaluator<IRoleResourceEvaluator>(role.ResourceEvaluatorType);
            if (evaluator != null)
            {
                if (context == null)
                {
                    result = await evaluator.GetConnectedAppInstanceIdAsync();
                }
                else
                {
                    result = await evaluator.GetConnectedAppInstanceIdAsync(context);
                }
            }
            return result;
        }
    }
}
