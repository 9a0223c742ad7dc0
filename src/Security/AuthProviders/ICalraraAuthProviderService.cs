using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Calrara.Fx.Security.AuthProviders
{
    /// <summary>
    /// Represents the calrara authentication service to authenticate calrara account
    /// </summary>
    public interface ICalraraAuthProviderService : IAuthProviderService
    {

        /// <summary>
        /// Update user calrara account password
        /// </summary>
        /// <param name="userIdentity"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        ValueTask UpdatePasswordAsync(UserIdentity userIdentity, string password, bool bypassValidation = false);

        /// <summary>
        /// Update user calrara account password and salt
        /// </summary>
        /// <param name="userIdentity"></param>
        /// <param name="authInfo"></param>
        /// <returns></returns>
        Task UpdateAuthInfoAsync(UserIdentity userIdentity, UserAuthenticationInformation authInfo);

        /// <summary>
        /// Get UserAuthinfo
        /// </summary>
        /// <param name="userIdentity"></param>
        /// <returns></returns>
        Task<UserAuthenticationInformation> GetAuthInfoAsync(UserIdentity userIdentity);
    }
}
