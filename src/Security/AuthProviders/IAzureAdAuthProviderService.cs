using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.Settings;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Security.AuthProviders
{
    /// <summary>
    /// Represents the authentication service for authenticating azure account
    /// </summary>
    public interface IAzureAdAuthProviderService : IAuthProviderService
    {
        /// <summary>
        /// Authenticate with an account that exist on azuread
        /// </summary>
        /// <param name="userCredential"></param>
        /// <returns></returns>
        ValueTask<AuthValidationResult> AuthenticateWithUserCredentialAsync(UserCredentialInfo userCredential);

        /// <summary>
        /// Authenticate with an external app & with external app access token<br /> 
        /// </summary>
        /// <param name="externalAppAccessToken"></param>
        /// <returns></returns>
        ValueTask<AuthValidationResult> AuthenticateWithExternalAzureAdAppAsync(string externalAppAccessToken);

        /// <summary>
        /// Get access with user credential regarding any AzureAd access token resource type enum
        /// </summary>
        /// <param name="userCredential"></param>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        ValueTask<AccessTokenInfo> GetAccessTokenWithUserCredentialAsync(UserCredentialInfo userCredential, AccessTokenResourceTypes resourceType);

        /// <summary>
        /// Get access tokens for all resource types
        /// </summary>
        ValueTask<IEnumerable<AccessTokenInfo>> GetAccessTokensWithUserCredentialAsync(UserCredentialInfo userCredential, IEnumerable<AccessTokenResourceTypes> resourceTypes);

        /// <summary>
        /// Get access with user credential regarding any AzureAd access token resource name
        /// </summary>
        /// <param name="userCredential"></param>
        /// <param name="resource"></param>
        /// <returns></returns>
        ValueTask<AccessTokenInfo> GetAccessTokenWithUserCredentialAsync(UserCredentialInfo userCredential, string resource);       

        /// <summary>
        /// Get access tokens for all resource names
        /// </summary>
        ValueTask<IEnumerable<AccessTokenInfo>> GetAccessTokensWithUserCredentialAsync(UserCredentialInfo userCredential, IEnumerable<string> resources);
    }
}
