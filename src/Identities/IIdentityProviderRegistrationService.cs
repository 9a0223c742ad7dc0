using Calrara.Fx.Models.Identities.Synchronization;
using System;
using System.Collections.Generic;

namespace Calrara.Fx.Identities;

/// <summary>
/// Lookup of the registered identity providers, either all of them or one by its Guid id.
/// </summary>
public interface IIdentityProviderRegistrationService
{
    /// <summary>
    /// Returns all registered identity providers.
    /// </summary>
    List<IIdentityProvider> GetRegisteredProviders();

    /// <summary>
    /// Returns the identity provider for the supplied Id.
    /// </summary>
    /// <param name="providerId">The Id of the provider.</param>
    IIdentityProvider GetIdentityProvider(Guid providerId);
}
