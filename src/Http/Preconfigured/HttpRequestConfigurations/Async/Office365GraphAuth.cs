using System.Threading.Tasks;
using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Security;
using Calrara.Fx.Users;

namespace Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations.Async
{
    /// <summary>
    /// App-only authentication of Microsoft Graph calls: the app's Graph access token from the
    /// sign-in service as a bearer token, fetched for every request.
    /// </summary>
    public class Office365GraphAppOnlyAuth : IAsyncHttpRequestConfiguration<Office365GraphAppOnlyAuth>
    {
        private IAuthService AuthService { get; }

        public Office365GraphAppOnlyAuth(IAuthService authService)
        {
            AuthService = authService;
        }

        /// <inheritdoc/>
        public async ValueTask<HttpRequestConfiguration> GetRequestConfigAsync()
        {
            return BearerToken(await AuthService.GetAppOnlyAccessTokenAsync(AccessTokenResourceTypes.MicrosoftGraph));
        }

        /// <summary>
        /// A configuration with the access token in the Authorization header.
        /// </summary>
        internal static HttpRequestConfiguration BearerToken(AccessTokenInfo accessToken)
        {
            var result = new HttpRequestConfiguration();
            result.Headers.Add("Authorization", "Bearer " + accessToken.AccessToken, allowReplace: true);
            return result;
        }
    }

    /// <summary>
    /// Signed-in user authentication of Microsoft Graph calls: the current user's Graph access
    /// token, asked for with the key of the user's token, as a bearer token.
    /// </summary>
    public class Office365GraphCurrentUserAuth : IAsyncHttpRequestConfiguration<Office365GraphCurrentUserAuth>
    {
        private IAuthService AuthService { get; }

        private ICalraraUserTokenProvider UserTokenProvider { get; }

        public Office365GraphCurrentUserAuth(IAuthService authService, ICalraraUserTokenProvider userTokenProvider)
        {
            AuthService = authService;
            UserTokenProvider = userTokenProvider;
        }

        /// <inheritdoc/>
        public async ValueTask<HttpRequestConfiguration> GetRequestConfigAsync()
        {
            return Office365GraphAppOnlyAuth.BearerToken(await AuthService.GetAccessTokenWithCalraraTokenKeyAsync(UserTokenProvider.Token?.TokenKey, AccessTokenResourceTypes.MicrosoftGraph));
        }
    }
}
