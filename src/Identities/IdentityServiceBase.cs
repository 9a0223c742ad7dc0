using Calrara.Fx.Contexts;
using Calrara.Fx.Models.Identities;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calrara.Fx.Identities;

/// <summary>
/// Resolves identities through the identity cache first and the rest in one batch through
/// <see cref="ResolveIdentitiesInternalAsync"/>, whose answers are cached; unknown identities are
/// left out and not cached.
/// </summary>
public abstract class IdentityServiceBase
{
    protected IdentityServiceBase(IIdentityCacheHandler identityCacheHandler, ICalraraContext calraraContext)
    {
        this.IdentityCacheHandler = identityCacheHandler;
        this.CalraraContext = calraraContext;
    }

    protected IIdentityCacheHandler IdentityCacheHandler { get; }

    protected ICalraraContext CalraraContext { get; }

    /// <summary>
    /// Resolves the identities that are not cached, keyed by identity; unknown ones are left out.
    /// </summary>
    protected abstract Task<IDictionary<Identity, IResolvedIdentity>> ResolveIdentitiesInternalAsync(IEnumerable<Identity> identities);

    /// <inheritdoc cref="IIdentityService.ResolveUserIdentitiesWithUsernamesAsync"/>
    public abstract Task<IDictionary<string, ResolvedUserIdentity>> ResolveUserIdentitiesWithUsernamesAsync(IEnumerable<string> usernames);

    /// <inheritdoc cref="IIdentityService.ResolveIdentitiesAsync"/>
    public async Task<IDictionary<Identity, IResolvedIdentity>> ResolveIdentitiesAsync(IEnumerable<Identity> identities)
    {
        var result = new Dictionary<Identity, IResolvedIdentity>();
        var missing = new List<Identity>();
        foreach (var identity in identities.Distinct())
        {
            var cached = this.IdentityCacheHandler.GetIdentityCache(identity);
            if (cached.IsCached)
                result[identity] = cached.Value;
            else
                missing.Add(identity);
        }

        if (missing.Count > 0)
        {
            foreach (var (identity, resolved) in await this.ResolveIdentitiesInternalAsync(missing))
                result[identity] = this.IdentityCacheHandler.GetOrSetIdentityCache(identity, _ => resolved).Value;
        }
        return result;
    }

    /// <inheritdoc cref="IIdentityService.ResolveIdentityAsync"/>
    public async Task<IResolvedIdentity> ResolveIdentityAsync(Identity identity)
    {
        return (await this.ResolveIdentitiesAsync(new[] { identity })).TryGetValue(identity, out var resolved) ? resolved : null;
    }

    /// <inheritdoc cref="IIdentityService.ResolveUserIdentityAsync"/>
    public async Task<ResolvedUserIdentity> ResolveUserIdentityAsync(UserIdentity userIdentity)
    {
        return await this.ResolveIdentityAsync(userIdentity) as ResolvedUserIdentity;
    }

    /// <inheritdoc cref="IIdentityService.ResolveAnonymousIdentityAsync"/>
    public async Task<ResolvedAnonymousIdentity> ResolveAnonymousIdentityAsync(AnonymousIdentity anonymousIdentity)
    {
        return await this.ResolveIdentityAsync(anonymousIdentity) as ResolvedAnonymousIdentity;
    }
}
