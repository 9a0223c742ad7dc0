using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.Settings;

namespace Calrara.Fx.Security.AuthProviders
{
    /// <summary>
    /// Represents an authenticator for calrara and azuread user account<br />
    /// This authenticator will delegate the authentication to the renenbacked service<br />
    /// Each service will implement this authenticator defferently, where they consume accordingly by using a provider factory<br />
    /// ex. CalraraAuthProviderFactory, AzureAdAuthProviderFactory
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IAuthProvider<T> where T : IAuthProviderService
    {
        /// <summary>
        /// Create service authenticator
        /// </summary>
        /// <param name="authServiceHelper"></param>
        /// <returns></returns>
        T CreateAuthProviderService(IAuthServiceHelper authServiceHelper);
    }
}
