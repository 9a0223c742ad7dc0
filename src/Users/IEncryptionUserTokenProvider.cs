using Calrara.Fx.Models.Security;

namespace Calrara.Fx.Users
{
    /// <summary>
    /// Represents the service that encoding and decoding the user token
    /// </summary>
    public interface IEncryptionUserTokenProvider
    {
        /// <summary>
        /// Get encrypted token
        /// </summary>
        /// <returns></returns>
        string GetEncryptedToken();

        /// <summary>
        /// Get decrypted token
        /// </summary>
        /// <returns></returns>
        CalraraToken GetDecryptedToken(string encryptedToken);
    }
}
