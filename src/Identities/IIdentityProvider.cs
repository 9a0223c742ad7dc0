using Calrara.Fx.Models.Identities;
using System;
using System.Collections.Generic;

namespace Calrara.Fx.Identities
{
    /// <summary>
    /// Source of users and groups. Id must stay stable, because settings, sync state and run logs
    /// are all looked up by it, and changing it loses their link to this provider.
    /// CreateProviderDataFromAuthInformation covers providers that only know the login information
    /// and cannot create provider data themselves.
    /// </summary>
    public interface IIdentityProvider
    {
        /// <summary>
        /// A stable, preferably non-changing Guid id for the identity provider.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// User friendly name of the identity provider.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Identity types supported.
        /// </summary>
        IList<IdentityTypes> SupportedIdentities { get; }

        /// <summary>
        /// Create a provider identity data instance used to create a user or group.
        /// This can be used when the provider is unable to create providerdata itself, and is only aware of the AuthenticationInformation from login.
        /// </summary>
        /// <param name="username">The username to create the instance for.</param>
        /// <param name="authenticationInformation">The full authenticationinformation used at login to create the instance for.</param>
        IdentityProviderData CreateProviderDataFromAuthInformation(string username, UserAuthenticationInformation authenticationInformation);
    }
}
