using Calrara.Fx.Http.Common.RequestConfiguration;
using Calrara.Fx.Users;

namespace Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;

/// <summary>
/// The current user: the encrypted user token in the <see cref="UserTokenHeaderName"/> header,
/// when there is a token.
/// </summary>
public class IncludeUserCredentials : IHttpRequestConfiguration<IncludeUserCredentials>
{
    /// <summary>
    /// The header that carries the encrypted user token; the receiving side hands it to
    /// <see cref="IUserContextHandler.ApplyUserCredentialAsync(string)"/>.
    /// </summary>
    public const string UserTokenHeaderName = "CalraraUserToken";

    private ICalraraUserTokenProvider UserTokenProvider { get; }

    public IncludeUserCredentials(ICalraraUserTokenProvider userTokenProvider)
    {
        UserTokenProvider = userTokenProvider;
    }

    /// <inheritdoc/>
    public HttpRequestConfiguration GetRequestConfig()
    {
        var result = new HttpRequestConfiguration();
        if (UserTokenProvider.Token.IsNotNull())
            result.Headers.Add(UserTokenHeaderName, UserTokenProvider.GetEncryptedToken());
        return result;
    }
}
