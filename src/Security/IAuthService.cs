using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Security.AuthProviders;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// AuthService interface
    /// </summary>
    public interface IAuthService
    {
        /// <summary>
        /// The azure ad provider instance.
        /// </summary>
        IAzureAdAuthProviderService AzureAdProvider { get; }

        /// <summary>
        /// The calrara provider instance.
        /// </summary>
        ICalraraAuthProviderService CalraraProvider { get; }

        /// <summary>
        /// Authenticate to backend using Calrara app identity.
        /// </summary>
        /// <param name="clientId">The client id of the app identity.</param>
        /// <param name="clientSecret">The client secret of the app identity.</param>
        ValueTask<AuthValidationResult> AuthenticateWithAppContextAsync(System.Guid clientId, string clientSecret);

        /// <summary>
        /// Authenticate to backend with an token key. This key is normally stored in the local storage of the browsar
        /// to keep user authenticated between requests. This function will process the validation result and create a
        /// calrara token based on this result, and store this it cache. In addition, it will set the cache-control headers
        /// to ensure that the client will request a new authentication request before this calrara token expires.
        /// </summary>
        /// <param name="tokenKey">The calrara token key used during authentication.</param>
        /// <param name="ignoreSpecialTokenKey">Set this as true if you need the calrara token to exist properly until it actually expires. This is useful when the same token is shared amongst several browser windows/tabs</param>
        /// <param name="redirectUrl">The redirect url used during authentication.</param>
        ValueTask<AuthValidationResult> AuthenticateWithTokenKeyAsync(string tokenKey, bool ignoreSpecialTokenKey = false, string redirectUrl = null);

        /// <summary>
        /// Returns a refreshed token.
        /// </summary>
        /// <param name="tokenKey">The calrara token key used during authentication.</param>
        /// <returns>A newly created refreshed token</returns>
        ValueTask<CalraraRefreshedToken> CreateRefreshedTokenAsync(string tokenKey);

        /// <summary>
        /// Authenticate to backend with the refreshed token. The resfreshed token can be used to send token to backend in case of expired tokens
        /// </summary>
        /// <param name="refreshedToken">The calrara token key used during authentication.</param>
        /// <returns>The authentication result</returns>
        ValueTask<AuthValidationResult> AuthenticateWithRefreshedTokenAsync(string refreshedToken);

        /// <summary>
        /// DEPRECATED. DO NOT USE THIS METHOD.
        /// Validates the dev token from the httpcontext.
        /// </summary>
        /// <returns>The auth validation result</returns>
        Task<AuthValidationResult> CreateAnonymousValidationResult();

        /// <summary>
        /// Gets an azure ad access token based on a given tokenKey and a resource
        /// </summary>
        /// <param name="tokenKey">The token key connected to the calrara token</param>
        /// <param name="resourceType">The resource connected to the Azure AD access token</param>
        ValueTask<AccessTokenInfo> GetAccessTokenWithCalraraTokenKeyAsync(string tokenKey, AccessTokenResourceTypes resourceType);

        /// <summary>
        /// Gets Azure AD access tokens based on a given tokenKey and multiple resources
        /// </summary>
        /// <param name="tokenKey">The token key connected to the calrara token</param>
        /// <param name="resourceTypes">The resources connected to the Azure AD access tokens</param>
        ValueTask<IEnumerable<AccessTokenInfo>> GetAccessTokensWithCalraraTokenKeyAsync(string tokenKey, IEnumerable<AccessTokenResourceTypes> resourceTypes);

        /// <summary>
        /// Gets an azure ad access token based on a given tokenKey and a resource
        /// </summary>
        /// <param name="tokenKey">The token key connected to the calrara token</param>
        /// <param name="resource">The resource connected to the Azure AD access token</param>
        ValueTask<AccessTokenInfo> GetAccessTokenWithCalraraTokenKeyAsync(string tokenKey, string resource);

        /// <summary>
        /// Gets Azure AD access tokens based on a given tokenKey and multiple resources
        /// </summary>
        /// <param name="tokenKey">The token key connected to the calrara token</param>
        /// <param name="resources">The resources connected to the Azure AD access tokens</param>
        ValueTask<IEnumerable<AccessTokenInfo>> GetAccessTokensWithCalraraTokenKeyAsync(string tokenKey, IEnumerable<string> resources);

        /// <summary>
        /// Gets an app-only (client credentials flow) Azure AD access token for the given resource
        /// </summary>
        /// <param name="resourceType">The resource connected to the Azure AD access token</param>
        ValueTask<AccessTokenInfo> GetAppOnlyAccessTokenAsync(AccessTokenResourceTypes resourceType);

        /// <summary>
        /// Gets app-only (client credentials flow) Azure AD access tokens for the given resources
        /// </summary>
        /// <param name="resources">The resources connected to the Azure AD access tokens</param>
        ValueTask<IEnumerable<AccessTokenInfo>> GetAppOnlyAccessTokensAsync(IEnumerable<AccessTokenResourceTypes> resources);

        /// <summary>
        /// Gets an app-only (client credentials flow) Azure AD access token for the given resource
        /// </summary>
        /// <param name="resource">The resource connected to the Azure AD access token</param>
        ValueTask<AccessTokenInfo> GetAppOnlyAccessTokenAsync(string resource);

        /// <summary>
        /// Gets app-only (client credentials flow) Azure AD access tokens for the given resources
        /// </summary>
        /// <param name="resources">The resources connected to the Azure AD access tokens</param>
        ValueTask<IEnumerable<AccessTokenInfo>> GetAppOnlyAccessTokensAsync(IEnumerable<string> resources);

        /// <summary>
        /// Invalidates the given calrara token from cache. Tokens are kept in cache but invalidated on this signature
        /// to ensure that no one can use a valid token after being invalidated, the token is deleted from persistence
        /// after expiration.
        /// </summary>
        /// <param name="tokenKey">Token key to invalidate</param>
        ValueTask InvalidateCalraraTokenAsync(string tokenKey);

        /// <summary>
        /// Invalidates all calrara tokens and all access tokens for a given user identity.
        /// </summary>
        /// <param name="userIdentity">Identity of the user to invalidate tokens and access tokens for.</param>
        ValueTask InvalidateTokensForUserAsync(Identity userIdentity);

        /// <summary>
        /// Invalidates all calrara tokens and all access tokens.
        /// </summary>
        ValueTask InvalidateAllTokensAsync();

        /// <summary>
        /// Invalidates all app only access tokens.
        /// </summary>
        ValueTask InvalidateAppOnlyAccessTokensAsync();
    }

    /// <summary>
    /// Helpers for <see cref="IAuthService"/>.
    /// </summary>
    public interface IAuthServiceHelper
    {
        /// <exception cref="CalraraFxException">Non-existent access tokens in designated resources</exception>
        ValueTask<IEnumerable<AccessTokenInfo>> GetOrSetAccessTokensCacheAsync(
            string cacheKey,
            IEnumerable<string> resources,
            System.Func<IEnumerable<string>, ValueTask<(IEnumerable<AccessTokenInfo> tokensInfo, Identity securityIdentity)>> getAccessTokensWithoutCacheFunc);
    }
}
