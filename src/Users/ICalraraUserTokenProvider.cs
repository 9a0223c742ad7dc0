using Calrara.Fx.Models.Security;
using System.Threading.Tasks;

namespace Calrara.Fx.Users
{
    /// <summary>
    /// Represents the service that provide and holds the user token for the current requested context
    /// </summary>
    public interface ICalraraUserTokenProvider: IEncryptionUserTokenProvider
    {
        /// <summary>
        /// Get or Set current token
        /// </summary>
        CalraraToken Token { get; set; }

        /// <summary>
        /// Get user token
        /// </summary>
        CalraraToken OriginalToken { get; }

        /// <summary>
        /// Check caller token is an App-Only token
        /// </summary>
        /// <returns></returns>
        bool IsAppOnlyToken(CalraraToken token);
    }

    /// <summary>
    /// Represents the user context handler service to handle the user context with the received token
    /// </summary>
    public interface IUserContextHandler
    {
        /// <summary>
        /// Apply user credential on the current context
        /// <see cref="IEncryptionUserTokenProvider.GetEncryptedToken"/>
        /// </summary>
        ValueTask ApplyUserCredentialAsync(string encryptedUserToken);

        /// <summary>
        /// Apply user credential on the current context
        /// <see cref="IEncryptionUserTokenProvider.GetDecryptedToken"/>
        /// </summary>
        ValueTask ApplyUserCredentialAsync(CalraraToken userToken);
    }
}
