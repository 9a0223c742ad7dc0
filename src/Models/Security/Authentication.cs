using Calrara.Fx.Models.Identities;

namespace Calrara.Fx.Models.Security
{
    /// <summary>
    /// A signed-in user's token; its key is what the user sends to stay signed in.
    /// </summary>
    public class CalraraToken
    {
        /// <summary>
        /// The key the token is authenticated with.
        /// </summary>
        public string TokenKey { get; set; }
    }

    /// <summary>
    /// The outcome of an authentication.
    /// </summary>
    public class AuthValidationResult
    {
    }

    /// <summary>
    /// A successful authentication and the identity it found.
    /// </summary>
    public class AuthValidationSuccessResult : AuthValidationResult
    {
        /// <summary>
        /// The authenticated identity.
        /// </summary>
        public AuthenticatableIdentity Identity { get; set; }
    }

    /// <summary>
    /// A token that replaces an expired one.
    /// </summary>
    public class CalraraRefreshedToken
    {
    }

    /// <summary>
    /// An access token for a resource.
    /// </summary>
    public class AccessTokenInfo
    {
        /// <summary>
        /// The token, sent as a bearer token.
        /// </summary>
        public string AccessToken { get; set; }
    }

    /// <summary>
    /// The resources an access token can be asked for.
    /// </summary>
    public enum AccessTokenResourceTypes
    {
        MicrosoftGraph
    }

    /// <summary>
    /// A user's sign-in credentials.
    /// </summary>
    public class UserCredentialInfo
    {
    }
}
