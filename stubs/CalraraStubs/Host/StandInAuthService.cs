// Stand-in for the platform's sign-in service: token keys and app credentials are checked
// against the seed file, and access tokens are handed out, a fresh value per call, to the seed's
// users (by token key) and to the host's own client when the seed knows it; refreshed tokens and
// invalidation are not served here.
using Calrara.Fx.Models.AppSettings;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Security;
using Calrara.Fx.Security.AuthProviders;
using CalraraStubs.Server;

namespace CalraraStubs.Host;

public class StandInAuthService : IAuthService
{
    private readonly StandInData data;
    private readonly CalraraSecuritySettings hostClient;

    /// <summary>The host's client credentials are those its app-only access tokens are asked for with.</summary>
    public StandInAuthService(StandInData data, CalraraSecuritySettings hostClient = null)
    {
        this.data = data;
        this.hostClient = hostClient;
    }

    public IAzureAdAuthProviderService AzureAdProvider => null;
    public ICalraraAuthProviderService CalraraProvider => null;

    /// <summary>Success, without a user, when the client's secret matches.</summary>
    public ValueTask<AuthValidationResult> AuthenticateWithAppContextAsync(Guid clientId, string clientSecret)
    {
        var known = data.Clients.Any(c => c.ClientId == clientId && c.ClientSecret == clientSecret);
        return ValueTask.FromResult(known ? new AuthValidationSuccessResult() : new AuthValidationResult());
    }

    /// <summary>Success with the user whose token key it is.</summary>
    public ValueTask<AuthValidationResult> AuthenticateWithTokenKeyAsync(string tokenKey, bool ignoreSpecialTokenKey = false, string redirectUrl = null)
    {
        var user = data.Users.FirstOrDefault(u => u.TokenKey == tokenKey);
        return ValueTask.FromResult(user == null ? new AuthValidationResult() : new AuthValidationSuccessResult { Identity = new UserIdentity(user.Id) });
    }

    public ValueTask<CalraraRefreshedToken> CreateRefreshedTokenAsync(string tokenKey) => throw NotServed();
    public ValueTask<AuthValidationResult> AuthenticateWithRefreshedTokenAsync(string refreshedToken) => throw NotServed();
    public Task<AuthValidationResult> CreateAnonymousValidationResult() => throw NotServed();
    /// <summary>A fresh token for the user whose token key it is; refused for any other key.</summary>
    public ValueTask<AccessTokenInfo> GetAccessTokenWithCalraraTokenKeyAsync(string tokenKey, AccessTokenResourceTypes resourceType)
        => FreshToken(data.Users.Any(u => u.TokenKey == tokenKey), resourceType);
    public ValueTask<IEnumerable<AccessTokenInfo>> GetAccessTokensWithCalraraTokenKeyAsync(string tokenKey, IEnumerable<AccessTokenResourceTypes> resourceTypes) => throw NotServed();
    public ValueTask<AccessTokenInfo> GetAccessTokenWithCalraraTokenKeyAsync(string tokenKey, string resource) => throw NotServed();
    public ValueTask<IEnumerable<AccessTokenInfo>> GetAccessTokensWithCalraraTokenKeyAsync(string tokenKey, IEnumerable<string> resources) => throw NotServed();
    /// <summary>A fresh token for the host's client when the seed knows its credentials; refused otherwise.</summary>
    public ValueTask<AccessTokenInfo> GetAppOnlyAccessTokenAsync(AccessTokenResourceTypes resourceType)
        => FreshToken(hostClient != null && data.Clients.Any(c => c.ClientId == hostClient.ClientId && c.ClientSecret == hostClient.ClientSecret), resourceType);
    public ValueTask<IEnumerable<AccessTokenInfo>> GetAppOnlyAccessTokensAsync(IEnumerable<AccessTokenResourceTypes> resources) => throw NotServed();
    public ValueTask<AccessTokenInfo> GetAppOnlyAccessTokenAsync(string resource) => throw NotServed();
    public ValueTask<IEnumerable<AccessTokenInfo>> GetAppOnlyAccessTokensAsync(IEnumerable<string> resources) => throw NotServed();
    public ValueTask InvalidateCalraraTokenAsync(string tokenKey) => throw NotServed();
    public ValueTask InvalidateTokensForUserAsync(Identity userIdentity) => throw NotServed();
    public ValueTask InvalidateAllTokensAsync() => throw NotServed();
    public ValueTask InvalidateAppOnlyAccessTokensAsync() => throw NotServed();

    private static ValueTask<AccessTokenInfo> FreshToken(bool known, AccessTokenResourceTypes resourceType)
        => known ? ValueTask.FromResult(new AccessTokenInfo { AccessToken = $"{resourceType}.{Guid.NewGuid():N}" }) : throw new UnauthorizedAccessException("The stand-in sign-in service does not know these credentials.");

    private static NotSupportedException NotServed() => new("The stand-in sign-in service serves token keys and app credentials only.");
}
