// Stand-in for the platform's sign-in service: token keys and app credentials are checked
// against the seed file; access tokens, refreshed tokens and invalidation are not served here.
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Security;
using Calrara.Fx.Security.AuthProviders;
using CalraraStubs.Server;

namespace CalraraStubs.Host;

public class StandInAuthService : IAuthService
{
    private readonly StandInData data;

    public StandInAuthService(StandInData data)
    {
        this.data = data;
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
    public ValueTask<AccessTokenInfo> GetAccessTokenWithCalraraTokenKeyAsync(string tokenKey, AccessTokenResourceTypes resourceType) => throw NotServed();
    public ValueTask<IEnumerable<AccessTokenInfo>> GetAccessTokensWithCalraraTokenKeyAsync(string tokenKey, IEnumerable<AccessTokenResourceTypes> resourceTypes) => throw NotServed();
    public ValueTask<AccessTokenInfo> GetAccessTokenWithCalraraTokenKeyAsync(string tokenKey, string resource) => throw NotServed();
    public ValueTask<IEnumerable<AccessTokenInfo>> GetAccessTokensWithCalraraTokenKeyAsync(string tokenKey, IEnumerable<string> resources) => throw NotServed();
    public ValueTask<AccessTokenInfo> GetAppOnlyAccessTokenAsync(AccessTokenResourceTypes resourceType) => throw NotServed();
    public ValueTask<IEnumerable<AccessTokenInfo>> GetAppOnlyAccessTokensAsync(IEnumerable<AccessTokenResourceTypes> resources) => throw NotServed();
    public ValueTask<AccessTokenInfo> GetAppOnlyAccessTokenAsync(string resource) => throw NotServed();
    public ValueTask<IEnumerable<AccessTokenInfo>> GetAppOnlyAccessTokensAsync(IEnumerable<string> resources) => throw NotServed();
    public ValueTask InvalidateCalraraTokenAsync(string tokenKey) => throw NotServed();
    public ValueTask InvalidateTokensForUserAsync(Identity userIdentity) => throw NotServed();
    public ValueTask InvalidateAllTokensAsync() => throw NotServed();
    public ValueTask InvalidateAppOnlyAccessTokensAsync() => throw NotServed();

    private static NotSupportedException NotServed() => new("The stand-in sign-in service serves token keys and app credentials only.");
}
