using Calrara.Fx.Caching;
using Calrara.Fx.Identities;
using Calrara.Fx.Models.Identities;
using Constants = Calrara.Fx.Models.SharedConstants;
using Calrara.Fx.Models.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Resolves the bindings that apply to an identity from three sources: direct bindings, static
    /// group bindings and dynamic (rule-based) group bindings. Roles, bindings, group memberships
    /// and dynamic group rule sets are read through CacheHandler, and the store is queried only for
    /// what is not cached.
    /// </summary>
    internal class PermissionStore : IPermissionStore
    {
        private readonly IPermissionStoreHelper StoreHelper;
        private readonly IPermissionStoreChangedHelper StoreChangedHelper;
        private readonly IIdentityService IdentityService;
        private readonly PermissionStoreCacheHandler CacheHandler;
        private readonly ISessionCacheStateManager SessionCacheStateManager;
        private bool _doesGetSessionCacheState = false;

        public PermissionStore(IPermissionStoreHelper storeHelper,
                               IPermissionStoreChangedHelper storeChangedHelper,
                               IIdentityService identityService,
                               PermissionStoreCacheHandler cacheHandler,
                               ISessionCacheStateManager sessionCacheStateManager)
        {
            StoreHelper = storeHelper;
            StoreChangedHelper = storeChangedHelper;
            IdentityService = identityService;
            CacheHandler = cacheHandler;
            SessionCacheStateManager = sessionCacheStateManager;
        }

        public ValueTask<IList<CalraraRole>> GetAllRolesAsync()
        {
            // Roles are loaded from the store only when the cache has no value.
            return CacheHandler.GetOrSetAllRolesAsync(() => StoreHelper.GetAllRolesAsync());
        }

        public async ValueTask<IList<CalraraRole>> GetRolesByIdsAsync(params Guid[] roleIds)
        {
            // Ids with no matching role are skipped. An empty id array gives an empty list.
            return (await GetAllRolesAsync()).Where(r => roleIds.Contains(r.Id)).ToList();
        }

        public ValueTask<ICacheDependencyResult<IList<CalraraRole>>> GetAllRolesCacheAsync()
        {
            return CacheHandler.GetOrSetAllRolesCacheAsync(() => StoreHelper.GetAllRolesAsync());
        }

        public async ValueTask<IList<PermissionBinding>> GetIdentityBindingsAsync(Identity identity, IEnumerable<Guid> appInstanceIds = null, List<Guid> relatedRoleIds = null)
        {
            appInstanceIds = appInstanceIds ?? new List<Guid>();
            var bindings = await GetAllPermissionBindingsAsync(appInstanceIds);
            // A null relatedRoleIds means every role. An empty list matches no binding.
            return bindings.Where(x => x.Identity == identity && (relatedRoleIds == null || relatedRoleIds.Contains(x.RoleId))).ToList();
        }

        public async ValueTask<IList<PermissionBinding>> GetIdentityGroupBindingsAsync(Identity identity, IEnumerable<Guid> appInstanceIds = null, List<Guid> relatedRoleIds = null)
        {
            // If identity is not user or anonymous then it cannot be a member of any groups and we return empty list
            if (!(identity.IsUser() || identity.IsAnonymous()))
                return new List<PermissionBinding>();

            appInstanceIds = appInstanceIds ?? new List<Guid>();
            var allBindings = await GetAllPermissionBindingsAsync(appInstanceIds);

            // get all group identities from all related bindings (from all CalraraRoles and all AppInstances)
            var allRelatedGroupIdentitiesCache = await CacheHandler.GetOrSetAllRelatedGroupIdentitiesCacheAsync(() => StoreHelper.GetAllRelatedGroupIdentitiesAsync());

            // if there are no related group then this is a fast rune
            if (allRelatedGroupIdentitiesCache.Value.None())
                return new List<PermissionBinding>();

            // get all groups given user is a member of
            var identityMemberOfGroups = await GetIdentityMemberOfGroupsAsync(identity, allRelatedGroupIdentitiesCache);

            // get all bindings where given Identity is a member
            return allBindings.Where(x => identityMemberOfGroups.Contains(x.Identity) && (relatedRoleIds == null || relatedRoleIds.Contains(x.RoleId))).ToList();
        }

        public async ValueTask<IList<PermissionBinding>> GetIdentityDynamicGroupBindingsAsync(Identity identity, IEnumerable<Guid> appInstanceIds = null, List<Guid> relatedRoleIds = null)
        {
            // If identity is not user or anonymous then it cannot be a member of a dynamic group and we return empty list
            if (!(identity is AnonymousIdentity || identity is UserIdentity))
                return new List<PermissionBinding>();

            appInstanceIds = appInstanceIds ?? new List<Guid>();
            var allBindings = await GetAllPermissionBindingsAsync(appInstanceIds);

            // get all dynamic group ids from all related bindings (from all CalraraRoles and all AppInstances)
            var dynamicGroupBindings = allBindings.Where(x => x.Identity.IsDynamicGroup()).ToList();
            // The filter above keeps only dynamic group identities, so the cast yields
            // DynamicGroupIdentity instances.
            var dynamicGroupIdentities = dynamicGroupBindings.Select(x => x.Identity as DynamicGroupIdentity).ToList();

            // get all dynamic groups given user is a member of
            var identityMemberOfDynamicGroups = await GetIdentityMemberOfDynamicGroupsAsync(identity, dynamicGroupIdentities);

            // get all bindings where given Identity is a member
            return dynamicGroupBindings.Where(x => identityMemberOfDynamicGroups.Contains(x.Identity) && (relatedRoleIds?.Contains(x.RoleId) ?? true)).ToList();
        }

        public ValueTask<IList<PermissionBinding>> GetOverridenRulesBindingsAsync(IEnumerable<Guid> appInstanceIds = null, List<Guid> relatedRoleIds = null)
        {
            return GetIdentityBindingsAsync(Constants.Security.Identity.OverridenRulesBindingIdentity, appInstanceIds, relatedRoleIds);
        }

        /// <summary>
        /// Combines direct, group and dynamic group bindings, in that order, using the same
        /// app-instance and role filters for each.
        /// </summary>
        public async ValueTask<IList<PermissionBinding>> GetIdentityRelatedBindingsAsync(Identity identity, IEnumerable<Guid> appInstanceIds = null, List<Guid> relatedRoleIds = null)
        {
            var result = new List<PermissionBinding>();

            result.AddRange(await GetIdentityBindingsAsync(identity, appInstanceIds, relatedRoleIds));
            result.AddRange(await GetIdentityGroupBindingsAsync(identity, appInstanceIds, relatedRoleIds));
            result.AddRange(await GetIdentityDynamicGroupBindingsAsync(identity, appInstanceIds, relatedRoleIds));

            return result;
        }

        public async ValueTask<PermissionBindingsChangeInfo> AddOrUpdatePermissionsForCurrentExtensionAsync(IPermissionBindingsUpdateInput updateInput)
        {
            var changeInfo = await StoreChangedHelper.AddOrUpdatePermissionsAsync(updateInput);
            // The store is changed first and the cache refreshed afterwards, so the session sees
            // the bindings that were just written.
            await EnsureLatestCacheInSession(changeInfo);
            return changeInfo;
        }

        public async ValueTask<PermissionBindingsChangeInfo> UpdatePermissionStateAsync(IPermissionBindingStateUpdateInput updateInput)
        {
            var changeInfo = await StoreChangedHelper.UpdatePermissionStateAsync(updateInput);
            await EnsureLatestCacheInSession(changeInfo);
            return changeInfo;
        }

        /// <summary>
        /// Queries the store directly rather than the cache, filtered by roles and resources.
        /// Bindings held by the overridden-rules identity are not returned as authorized
        /// identities.
        /// </summary>
        public async ValueTask<IEnumerable<Identity>> GetAuthorizedIdentitiesAsync(Guid[] roleIds, string[] resources)
        {
            var query = new PermissionBindingsQueryInput { RoleIds = roleIds.ToList(), Resources = resources.ToList() };
            var bindings = await StoreHelper.GetPermissionBindingsAsync(query);
            var (rules, overridenBindings) = SplitWithOverridenRulesBindingIdentity(bindings);
            return rules.Where(p => p.Identity != Constants.Security.Identity.OverridenRulesBindingIdentity).Select(p => p.Identity).ToList();
        }

        public async ValueTask EnsureLatestCacheInSession(bool includeNonAppInstanceScopedBindings, params Guid[] appInstanceIds)
        {
            // The params array can be null when called with changeInfo.AppInstanceIds?.ToArray().
            // In that case only the non-app-instance scope can be refreshed.
            appInstanceIds ??= new Guid[0];
            await EnsurePermissionBindingsCacheAsync(appInstanceIds, true, !includeNonAppInstanceScopedBindings);
        }

        /// <summary>
        /// Refreshes the session cache only when a change was reported. A null changeInfo, or one
        /// without changes, leaves the cache as it is.
        /// </summary>
        public async ValueTask EnsureLatestCacheInSession(PermissionBindingsChangeInfo changeInfo)
        {
            if (changeInfo != null)
            {
                if (changeInfo.HasChanges)
                {
                    // HaveNonAppInstanceScopes is compared with true, so null is treated as "no
                    // non-app-instance changes".
                    await EnsureLatestCacheInSession(changeInfo.HaveNonAppInstanceScopes == true, changeInfo.AppInstanceIds?.ToArray());
                }
            }
        }

        private (List<PermissionBinding> rules, List<PermissionBinding> overridenBindings) SplitWithOverridenRulesBindingIdentity(IList<PermissionBinding> permissionBindings)
        {
            var result = new List<PermissionBinding>();
            var overridenBindings = new List<PermissionBinding>();
            foreach (var binding in permissionBindings)
            {
                // Bindings of the overridden-rules identity are kept apart from the ordinary rule
                // bindings.
                if (binding.Identity == Constants.Security.Identity.OverridenRulesBindingIdentity)
                    overridenBindings.Add(binding);
                else
                    result.Add(binding);
            }
            return (result, overridenBindings);
        }

        /// <summary>
        /// Loads the requested binding scopes into the cache. When ensureLatestCacheInSession is
        /// false, only scopes missing from the cache are loaded. When it is true, every given app
        /// instance is reloaded. The non-app-instance scope is also reloaded unless
        /// ignoreNonAppInstanceScopedBindings is set.
        /// </summary>
        private async ValueTask EnsurePermissionBindingsCacheAsync(IEnumerable<Guid> appInstanceIds, bool ensureLatestCacheInSession, bool ignoreNonAppInstanceScopedBindings = false)
        {
            // A non-null list here means the non-app-instance scope does not need loading. A null
            // value later switches on IncludeNonAppInstanceScope in the query.
            List<PermissionBinding> nonAppInstanceScopedBindings = ignoreNonAppInstanceScopedBindings ? new List<PermissionBinding>() : null;
            var remainingAppInstanceBindings = new Dictionary<Guid, List<PermissionBinding>>();
            if (!ensureLatestCacheInSession)
            {
                //get all current non-appInstance permissions from cache
                nonAppInstanceScopedBindings = CacheHandler.GetPermissionBindings();
                //identify which appInstance-permissions are in cache and which needs to be loaded from store
                foreach (var appInstanceId in appInstanceIds)
                {
                    // Only uncached app instances are queried. The ContainsKey check keeps a
                    // repeated id from making Add throw.
                    if (CacheHandler.GetPermissionBindings(appInstanceId) == null && !remainingAppInstanceBindings.ContainsKey(appInstanceId))
                    {
                        remainingAppInstanceBindings.Add(appInstanceId, new List<PermissionBinding>());
                    }
                }
            }
            else
            {
                // Distinct keeps ToDictionary from throwing on repeated ids. A forced refresh
                // reloads every given app instance even if it is already cached.
                remainingAppInstanceBindings = appInstanceIds.Distinct().ToDictionary(x => x, x => new List<PermissionBinding>());
            }

            // Nothing to load: the non-app-instance scope is available or ignored, and every app
            // instance is cached.
            if (nonAppInstanceScopedBindings != null && !remainingAppInstanceBindings.Any())
                return;

            var query = new PermissionBindingsQueryInput { Scope = new PermissionBindingsQueryScope() };

            if (nonAppInstanceScopedBindings == null)
            {
                nonAppInstanceScopedBindings = new List<PermissionBinding>();
                query.Scope.IncludeNonAppInstanceScope = true;
            }

            if (remainingAppInstanceBindings.Any())
            {
                query.Scope.AppInstanceIds.AddRange(remainingAppInstanceBindings.Keys);
            }

            //load permission-bindings from store
            var permissionBindingsQueryResult = await StoreHelper.GetPermissionBindingsAsync(query);

            foreach (var permissionBinding in permissionBindingsQueryResult)
            {
                // A binding with no AppInstanceId belongs to the non-app-instance scope. It is
                // collected only when that scope was queried.
                if (query.Scope.IncludeNonAppInstanceScope && permissionBinding.AppInstanceId == null)
                {
                    nonAppInstanceScopedBindings.Add(permissionBinding);
                }
                if (query.Scope.AppInstanceIds.Any() && permissionBinding.AppInstanceId != null)
                {
                    // The indexer expects the store to return only the app instances that were
                    // requested. A binding for any other id would throw KeyNotFoundException.
                    remainingAppInstanceBindings[permissionBinding.AppInstanceId.Value].Add(permissionBinding);
                }
            }

            // The session state manager is handed to the cache only on a forced refresh, so only
            // an explicit refresh updates the session cache state.
            ISessionCacheStateManager sessionCacheStateManager = ensureLatestCacheInSession ? this.SessionCacheStateManager : null;

            if (query.Scope.IncludeNonAppInstanceScope)
            {
                CacheHandler.SetPermissionBindings(nonAppInstanceScopedBindings, sessionCacheStateManager);
            }
            // Every requested app instance is written, even one with no bindings. An empty list
            // then counts as cached, while null means not yet loaded.
            if (query.Scope.AppInstanceIds.Count > 0)
            {
                foreach (var appInstanceId in remainingAppInstanceBindings.Keys)
                {
                    CacheHandler.SetPermissionBindings(appInstanceId, remainingAppInstanceBindings[appInstanceId], sessionCacheStateManager);
                }
            }
        }

        /// <summary>
        /// Brings the requested scopes into the cache first, then combines the non-app-instance
        /// bindings with those of each given app instance. A repeated id adds its bindings twice.
        /// </summary>
        private async ValueTask<List<PermissionBinding>> GetAllPermissionBindingsAsync(IEnumerable<Guid> appInstanceIds)
        {
            await EnsurePermissionBindingsCacheAsync(appInstanceIds, false);

            var result = new List<PermissionBinding>();
            result.AddRange(CacheHandler.GetPermissionBindings());
            foreach (var appInstanceId in appInstanceIds)
            {
                result.AddRange(CacheHandler.GetPermissionBindings(appInstanceId));
            }
            return result;
        }

        private async ValueTask<IList<GroupIdentity>> GetIdentityMemberOfGroupsAsync(Identity identity, ICacheDependencyResult<IList<GroupIdentity>> allRelatedGroupIdentitiesCache)
        {
            // Only users have static group memberships here. An anonymous identity passes the
            // check in GetIdentityGroupBindingsAsync but gets an empty list.
            IList<GroupIdentity> identityMemberOfGroups = new List<GroupIdentity>();
            // if identity is user, first try find find users from cache
            if (identity is UserIdentity userIdentity)
            {
                // A null result means the membership is not cached. An empty list is a cached
                // "member of no groups" and is returned as is.
                identityMemberOfGroups = CacheHandler.GetUserGroupMembership(userIdentity);
                if (identityMemberOfGroups == null)
                {
                    // if identity is user and user-group-membership is not find in cache, find it from store and update cache
                    identityMemberOfGroups = (await IdentityService.CheckUserMemberOfGroupsAsync(userIdentity, allRelatedGroupIdentitiesCache.Value)).Where(x => x.Value).Select(x => x.Key).ToList();
                    // The membership is cached against the related-group-identities cache, so a
                    // change to that set invalidates it.
                    CacheHandler.SetUserGroupMembership(userIdentity, identityMemberOfGroups, allRelatedGroupIdentitiesCache);
                }
            }
            return identityMemberOfGroups;
        }
        private async ValueTask<HashSet<DynamicGroupIdentity>> GetIdentityMemberOfDynamicGroupsAsync(Identity identity, List<DynamicGroupIdentity> dynamicGroupIdentities)
        {
            HashSet<DynamicGroupIdentity> result = new HashSet<DynamicGroupIdentity>();

            if (identity is UserIdentity user)
            {
                // Caching resolved user because:
                // Identity does NOT have same change flow as prinsipal because
                // when user is added/removed from a group it does not affact the principal. 
                // Instead identity need to be resolved on each request because user can have different profile
                // information or be member of another group based on claim value (for example Department=XYZ).
                // Identity is not same as prinsipal but will contain all information that is needed for resolving.
                // For example HttpContextPrincipalProvider add claims info the HttpContext that will be included in the user identity:
                //  *  Access token claims
                //  *  If WAP federation is enabled, adding org claims info
                //  *  If Azure or AAD id token claims
                //  *  Client Claims: Claims requested by client on request
                //  *  Pricipal claims
                var resolvedUser = await IdentityService.ResolveUserIdentityAsync(user);
                // A user that cannot be resolved makes the whole lookup fail instead of silently
                // losing dynamic group bindings.
                if (resolvedUser == null)
                    throw new Exception($"Unable to resolve identity {identity}.");

                result = await GetIdentityMemberOfDynamicGroupsInternalAsync(dynamicGroupIdentities, ruleSet => ruleSet.Evaluate(resolvedUser));
            }
            else if (identity is AnonymousIdentity anonymousIdentity)
            {
                var resolvedAnonymous = await IdentityService.ResolveAnonymousIdentityAsync(anonymousIdentity);

                // If default anonymous identity is not found.
                // This is allowed and we continue without a anonymous identity.
                if (identity == Constants.Security.Identity.DefaultAnonymousIdentity && resolvedAnonymous == null)
                    return new HashSet<DynamicGroupIdentity>();

                // Throw for any other case, default identity is handled above.
                if (resolvedAnonymous == null)
                    throw new Exception($"Unable to resolve identity {identity}.");

                result = await GetIdentityMemberOfDynamicGroupsInternalAsync(dynamicGroupIdentities, ruleSet => ruleSet.Evaluate(resolvedAnonymous));
            }

            return result;
        }

        /// <summary>
        /// Evaluates each dynamic group's rule set with evaluateFunc. Cached rule sets are used
        /// first, and the rest are fetched from IdentityService in a single call.
        /// </summary>
        private async ValueTask<HashSet<DynamicGroupIdentity>> GetIdentityMemberOfDynamicGroupsInternalAsync(List<DynamicGroupIdentity> dynamicGroupIdentities, Func<DynamicGroupRuleSet, bool> evaluateFunc)
        {
            HashSet<DynamicGroupIdentity> result = new HashSet<DynamicGroupIdentity>();
            List<DynamicGroupIdentity> missingCacheDynamicGroupIdentities = new List<DynamicGroupIdentity>();

            // Read from cache
            foreach (var dynamicGroupIdentity in dynamicGroupIdentities)
            {
                var dynamicGroupRuleSet = CacheHandler.GetDynamicGroup(dynamicGroupIdentity);
                if (dynamicGroupRuleSet != null)
                {
                    // If Identity not member of group, then do not add.
                    // Note that resolving does not change during request and cache can be set to false for both added or not added.
                    if (evaluateFunc(dynamicGroupRuleSet))
                    {
                        result.Add(dynamicGroupIdentity);
                    }
                }
                else
                {
                    missingCacheDynamicGroupIdentities.Add(dynamicGroupIdentity);
                }
            }

            // Get all dynamic groups that was not found in cache
            if (missingCacheDynamicGroupIdentities.Count > 0)
            {
                var ruleSetDict = await IdentityService.GetDynamicGroupWithRuleSetAsync(missingCacheDynamicGroupIdentities.ToArray());
                foreach (var (dynamicGroupIdentity, dynamicGroupRuleSet) in ruleSetDict)
                {
                    // If Identity not member of group, then do not add.
                    // Note that resolving does not change during request and cache can be set to false for both added or not added.
                    if (dynamicGroupRuleSet != null)
                    {
                        if (evaluateFunc(dynamicGroupRuleSet))
                        {
                            result.Add(dynamicGroupIdentity);
                        }
                    }
                    // The rule set is cached whether or not the identity matched, because it
                    // describes the group, not the identity. A null rule set is stored too, and
                    // such a group never matches.
                    CacheHandler.SetDynamicGroup(dynamicGroupIdentity, dynamicGroupRuleSet);
                }
            }

            return result;
        }
    }
}
