using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.Models.Security;

namespace Calrara.Fx.Security;

/// <summary>
/// this class provide common methods to handle permission store changed for current identity
/// </summary>
public abstract class PermissionStoreChangedHelperForCurrentIdentityBase
{
    /// <summary>
    /// this method add or update permissions with related permisson context in permission store for current identity
    /// </summary>
    /// <param name="permissionSettingsWithContext"></param>
    /// <param name="roleResources"></param>
    /// <returns></returns>
    protected abstract ValueTask<PermissionBindingsChangeInfo> AddOrUpdatePermissionsInternalAsync(RolePermissionSettingWithContextParam permissionSettingsWithContext, Dictionary<Guid, RoleEvaluationResult> roleResources);
    /// <summary>
    /// Authorization Service
    /// </summary>
    protected ICalraraAuthorizationService AuthorizationService { get; }
    /// <summary>
    /// dynamic scoped context provider
    /// </summary>
    protected IDynamicScopedContextProvider DynamicScopedContextProvider { get; }
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="authorizationService"></param>
    /// <param name="dynamicScopedContextProvider"></param>
    public PermissionStoreChangedHelperForCurrentIdentityBase(ICalraraAuthorizationService authorizationService, IDynamicScopedContextProvider dynamicScopedContextProvider)
    {
        AuthorizationService = authorizationService;
        DynamicScopedContextProvider = dynamicScopedContextProvider;
    }
    /// <summary>
    /// this method initilize update context for add or update permissions process
    /// </summary>
    /// <param name="permissionSettingsWithContext"></param>
    /// <returns></returns>
    public async ValueTask<IPermissionChangedContext> InitUpdateAsync(RolePermissionSettingWithContextParam permissionSettingsWithContext)
    {
        // The settings list must be present because every later step reads it; a null list would
        // fail deep inside the role checks.
        if (permissionSettingsWithContext is null || permissionSettingsWithContext.PermissionSettings is null)
        {
            throw new Exception("Parameter PermissionSettings is null");
        }
        // This guard runs before any authorization lookup, so a request that empties the tenant
        // administrator role is refused even if the caller may edit that role.
        if (CheckIfRemoveAllTenantAdministrators(permissionSettingsWithContext.PermissionSettings))
        {
            throw new Exception("Cannot remove all tenant administrators");
        }
        if (permissionSettingsWithContext.PermissionContextParam is not null)
        {
            // Each additional property value is turned into a string with ToString, so a null
            // value here throws. Keys that appear twice cannot occur because the source is already
            // keyed.
            var scopedParams = permissionSettingsWithContext.PermissionContextParam.AdditionalProperties.ToDictionary(x => x.Key, x => x.Value.ToString());
            // The scoped parameters are set before the authorization call, so the role checks can
            // read them in the current scope.
            DynamicScopedContextProvider.SetParameters(scopedParams);
        }

        var isAuthorized = true;

        var roleIds = permissionSettingsWithContext.PermissionSettings.Select(s => s.RoleId).ToArray();
        // The service returns the roles the caller may change, together with the evaluation
        // results that are later handed to the update step.
        var (authorizedRoleIds, roleResources) = await AuthorizationService.CheckAuthorizationToAddOrUpdateRolesAsync(roleIds);
        // Only the counts are compared. If the same role id appears twice in the settings, the
        // array is longer than the authorized set and the change counts as unauthorized.
        if (authorizedRoleIds.Count != roleIds.Length)
        {
            isAuthorized = false;
        }
        // The context is returned even when authorization fails. Callers are expected to check
        // IsAuthorized before calling UpdateAsync, because UpdateAsync does not check it again.
        return new PermissionChangedContext(isAuthorized, permissionSettingsWithContext, roleResources, this);
    }
    /// <summary>
    /// this method check if the settings remove all identities from the tenant administrator role
    /// </summary>
    /// <param name="settings"></param>
    /// <returns></returns>
    private bool CheckIfRemoveAllTenantAdministrators(IEnumerable<RolePermissionSetting> settings)
    {
        if (settings.Any())
        {
            // Role ids are compared as lower-case strings, so the match does not depend on how the
            // Guid was formatted. Only the first setting for this role is checked; a duplicate
            // entry later in the list is never looked at.
            var tenantAdminSetting = settings.Where(s => s.RoleId.ToString().ToLower() == "67daa6ca-168e-458f-96c8-4162b77fc99f").FirstOrDefault();
            // An empty identity list for this role means the change would leave it with no
            // members. If the role is absent from the settings, nothing is being removed from it
            // and the check passes.
            if (tenantAdminSetting is not null && !tenantAdminSetting.Identities.Any())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// this class hold the context of a permission change
    /// </summary>
    private class PermissionChangedContext : IPermissionChangedContext
    {
        /// <summary>
        /// authorized or not
        /// </summary>
        public bool IsAuthorized { get; }
        /// <summary>
        /// Role permission setting with context param
        /// </summary>
        public RolePermissionSettingWithContextParam PermissionSettingsWithContext { get; }
        /// <summary>
        /// RelatedRoleIds
        /// </summary>
        public IEnumerable<Guid> RelatedRoleIds { get; }
        /// <summary>
        /// RoleResources
        /// </summary>
        protected Dictionary<Guid, RoleEvaluationResult> RoleResources { get; }
        /// <summary>
        /// permission store changed helper for current identity
        /// </summary>
        protected PermissionStoreChangedHelperForCurrentIdentityBase ChangedHelper { get; }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="isAuthorized"></param>
        /// <param name="permissionSettingsWithContext"></param>
        /// <param name="roleResources"></param>
        /// <param name="changedHelper"></param>
        public PermissionChangedContext(bool isAuthorized, RolePermissionSettingWithContextParam permissionSettingsWithContext, Dictionary<Guid, RoleEvaluationResult> roleResources, PermissionStoreChangedHelperForCurrentIdentityBase changedHelper)
        {
            IsAuthorized = isAuthorized;
            PermissionSettingsWithContext = permissionSettingsWithContext;
            // The role ids are copied into an array here, so later changes to the settings list do
            // not change RelatedRoleIds.
            RelatedRoleIds = permissionSettingsWithContext.PermissionSettings.Select(s => s.RoleId).ToArray();
            RoleResources = roleResources;
            ChangedHelper = changedHelper;
        }
        /// <summary>
        /// update the permissions
        /// </summary>
        /// <returns></returns>
        public ValueTask<PermissionBindingsChangeInfo> UpdateAsync()
        {
            // The write is passed back to the owning helper, so each subclass decides how the
            // change is stored. The role resources gathered during authorization are passed along
            // with it.
            return ChangedHelper.AddOrUpdatePermissionsInternalAsync(PermissionSettingsWithContext, RoleResources);
        }
    }
}
/// <summary>
/// this class provide methods to handle permission store changed for current identity
/// </summary>
internal class PermissionStoreChangedHelperForCurrentIdentity : PermissionStoreChangedHelperForCurrentIdentityBase, IPermissionStoreChangedHelperForCurrentIdentity
{
    private IPermissionStoreChangedHelperOverHttp StoreChangedHelper { get; }
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="authorizationService"></param>
    /// <param name="dynamicScopedContextProvider"></param>
    /// <param name="storeChangedHelper"></param>
    public PermissionStoreChangedHelperForCurrentIdentity(ICalraraAuthorizationService authorizationService, IDynamicScopedContextProvider dynamicScopedContextProvider, IPermissionStoreChangedHelperOverHttp storeChangedHelper) : base(authorizationService, dynamicScopedContextProvider)
    {
        StoreChangedHelper = storeChangedHelper;
    }
    /// <summary>
    /// update permissions for current identity
    /// </summary>
    /// <param name="permissionSettingsWithContext"></param>
    /// <param name="roleResources"></param>
    /// <returns></returns>
    protected override async ValueTask<PermissionBindingsChangeInfo> AddOrUpdatePermissionsInternalAsync(RolePermissionSettingWithContextParam permissionSettingsWithContext, Dictionary<Guid, RoleEvaluationResult> roleResources)
    {
        // The HTTP helper receives the role resources, but only the settings are sent in the
        // request.
        return await StoreChangedHelper.AddOrUpdatePermissionsByCurrentIdentityAsync(permissionSettingsWithContext, roleResources);
    }
}
