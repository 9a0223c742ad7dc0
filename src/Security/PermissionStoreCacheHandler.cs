using Calrara.Fx.Caching;
using Calrara.Fx.HostConfiguration;
using Calrara.Fx.Messaging;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Messaging;
using Calrara.Fx.Models.Security;

namespace Calrara.Fx.Security;

/// <summary>
/// The permission store's roles, bindings per scope, group memberships and dynamic group rule sets
/// in the local dependency cache. A user's memberships depend on the related group identities they
/// were checked against. Bindings stored on a forced refresh (with a session state manager) are
/// announced on the message bus, and every other node drops its copy of that scope and of the
/// related group identities, so it reads them anew.
/// </summary>
internal class PermissionStoreCacheHandler : IStartupOperation
{
    private static readonly Topic<PermissionStoreCacheMessage> Topic = new("calrara-permission-store-cache");
    private readonly Guid nodeId = Guid.NewGuid();

    public PermissionStoreCacheHandler(IMessageBus messageBus, ICalraraMemoryDependencyCache cache)
    {
        MessageBus = messageBus;
        CacheHelper = cache.AddKeyHelper(this, '_');
    }

    private IMessageBus MessageBus { get; }

    private ICalraraCacheWithKeyHelper<ICalraraMemoryDependencyCache> CacheHelper { get; }

    private ICalraraMemoryDependencyCache Cache => CacheHelper.Instance;

    private string RolesKey => CacheHelper.CreateKey("Roles");

    private string RelatedGroupIdentitiesKey => CacheHelper.CreateKey("RelatedGroupIdentities");

    /// <summary>
    /// Listens to the changes the other nodes announce.
    /// </summary>
    public async ValueTask RunAsStartupAsync()
    {
        await MessageBus.SubscribeAsync(Topic, message =>
        {
            if (message.SenderId != nodeId)
                message.Keys.ForEach(Cache.Remove);
            return Task.CompletedTask;
        });
    }

    public ValueTask<IList<CalraraRole>> GetOrSetAllRolesAsync(Func<ValueTask<IList<CalraraRole>>> factory)
        => Cache.GetOrSetAsync(RolesKey, _ => factory().AsTask());

    public async ValueTask<ICacheDependencyResult<IList<CalraraRole>>> GetOrSetAllRolesCacheAsync(Func<ValueTask<IList<CalraraRole>>> factory)
        => await Cache.GetOrSetDependencyCacheAsync(RolesKey, _ => factory().AsTask());

    public async ValueTask<ICacheDependencyResult<IList<GroupIdentity>>> GetOrSetAllRelatedGroupIdentitiesCacheAsync(Func<ValueTask<IList<GroupIdentity>>> factory)
        => await Cache.GetOrSetDependencyCacheAsync(RelatedGroupIdentitiesKey, _ => factory().AsTask());

    /// <summary>
    /// The bindings of no app instance; null when not cached.
    /// </summary>
    public List<PermissionBinding> GetPermissionBindings() => Cache.Get<List<PermissionBinding>>(BindingsKey(null));

    /// <summary>
    /// The bindings of the app instance; null when not cached.
    /// </summary>
    public List<PermissionBinding> GetPermissionBindings(Guid appInstanceId) => Cache.Get<List<PermissionBinding>>(BindingsKey(appInstanceId));

    public void SetPermissionBindings(List<PermissionBinding> bindings, ISessionCacheStateManager sessionCacheStateManager)
        => SetPermissionBindings(BindingsKey(null), bindings, sessionCacheStateManager);

    public void SetPermissionBindings(Guid appInstanceId, List<PermissionBinding> bindings, ISessionCacheStateManager sessionCacheStateManager)
        => SetPermissionBindings(BindingsKey(appInstanceId), bindings, sessionCacheStateManager);

    /// <summary>
    /// The groups of the related group identities that the user is a member of; null when not cached.
    /// </summary>
    public IList<GroupIdentity> GetUserGroupMembership(UserIdentity user) => Cache.Get<IList<GroupIdentity>>(MembershipKey(user));

    public void SetUserGroupMembership(UserIdentity user, IList<GroupIdentity> groups, ICacheDependency relatedGroupIdentities)
        => Cache.Set(MembershipKey(user), groups, relatedGroupIdentities);

    /// <summary>
    /// The dynamic group's rule set; null when not cached.
    /// </summary>
    public DynamicGroupRuleSet GetDynamicGroup(DynamicGroupIdentity dynamicGroup) => Cache.Get<DynamicGroupRuleSet>(DynamicGroupKey(dynamicGroup));

    public void SetDynamicGroup(DynamicGroupIdentity dynamicGroup, DynamicGroupRuleSet ruleSet)
        => Cache.Set(DynamicGroupKey(dynamicGroup), ruleSet);

    private string BindingsKey(Guid? appInstanceId) => CacheHelper.CreateKey("Bindings", appInstanceId?.ToString());

    private string MembershipKey(UserIdentity user) => CacheHelper.CreateKey("GroupMembership", user.ToString());

    private string DynamicGroupKey(DynamicGroupIdentity dynamicGroup) => CacheHelper.CreateKey("DynamicGroup", dynamicGroup.ToString());

    /// <summary>
    /// A forced refresh marks the key in the session, drops the related group identities, which a
    /// change of bindings can change, and tells the other nodes.
    /// </summary>
    private void SetPermissionBindings(string key, List<PermissionBinding> bindings, ISessionCacheStateManager sessionCacheStateManager)
    {
        Cache.Set(key, bindings);
        if (sessionCacheStateManager == null)
            return;

        sessionCacheStateManager.EnsureKey(key);
        Cache.Remove(RelatedGroupIdentitiesKey);
        MessageBus.PublishAsync(Topic, new PermissionStoreCacheMessage { SenderId = nodeId, Keys = new() { key, RelatedGroupIdentitiesKey } }).GetAwaiter().GetResult();
    }
}

/// <summary>
/// Sent by a node that refreshed cached entries after a change: the keys the others drop.
/// </summary>
internal sealed class PermissionStoreCacheMessage
{
    public Guid SenderId { get; set; }

    public List<string> Keys { get; set; } = new();
}
