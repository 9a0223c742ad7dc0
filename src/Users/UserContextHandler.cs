/*
 * Applies a user token to the current request state. The string overload decrypts into a
 * CalraraToken and delegates to the token overload. The token overload stores the token on the
 * token provider first, then authenticates by its TokenKey and, on success, replaces the context
 * identity. The provider's Token and CalraraContext.Identity are the two pieces of shared state
 * this writes.
 */
using Calrara.Fx.Contexts;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Security;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Users;
internal class UserContextHandler : IUserContextHandler
{
    private ICalraraUserTokenProvider CalraraUserTokenProvider { get; }
    private IEncryptionUserTokenProvider EncryptionUserTokenProvider { get; }
    private IAuthService AuthService { get; }
    private ICalraraContext CalraraContext { get; }

    public UserContextHandler(ICalraraUserTokenProvider calraraUserTokenProvider, IEncryptionUserTokenProvider encryptionUserTokenProvider, IAuthService authService, ICalraraContext calraraContext)
    {
        CalraraUserTokenProvider = calraraUserTokenProvider;
        EncryptionUserTokenProvider = encryptionUserTokenProvider;
        AuthService = authService;
        CalraraContext = calraraContext;
    }

    /// <summary>
    /// Decrypts the token and applies it through the CalraraToken overload.
    /// </summary>
    public async ValueTask ApplyUserCredentialAsync(string encryptedUserToken)
    {
        encryptedUserToken.IsNullThrow(new ArgumentNullException(nameof(encryptedUserToken) + " must not be null"));
        // Decryption runs only when the string is not null.
        if (encryptedUserToken.IsNotNull())
        {
            var userToken = EncryptionUserTokenProvider.GetDecryptedToken(encryptedUserToken);
            await ApplyUserCredentialAsync(userToken);
        }
    }

    public async ValueTask ApplyUserCredentialAsync(CalraraToken userToken)
    {
        userToken.IsNullThrow(new ArgumentNullException(nameof(userToken) + " must not be null"));
        // The token is stored before authentication runs, so it stays set on the provider even
        // when authentication does not succeed.
        CalraraUserTokenProvider.Token = userToken;
        // Only TokenKey is sent for authentication, not the whole token.
        await UpdateCalraraContextAsync(userToken.TokenKey);
    }

    private async ValueTask UpdateCalraraContextAsync(string tokenKey)
    {
        // Only a success result updates the identity; any other result leaves the previous
        // CalraraContext.Identity in place and raises no error.
        var authResult = await AuthService.AuthenticateWithTokenKeyAsync(tokenKey);
        if (authResult is AuthValidationSuccessResult authResultSuccess)
        {
            CalraraContext.Identity = authResultSuccess.Identity;
        }
    }
}
