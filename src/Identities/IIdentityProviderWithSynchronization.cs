using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Identities.Synchronization;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calrara.Fx.Identities;

/// <summary>
/// Identityprovider that provides syncronization of users, groups and group relations from the provider to Calrara.
/// </summary>
public interface IIdentityProviderWithSynchronization : IIdentityProvider
{
    /// <summary>
    /// Help controlling sync configuration from providers.
    /// </summary>
    public (UserBuiltinSyncBindings UsersConfiguration, GroupBuiltinSyncBindings GroupConfiguration) SyncBindingsConfiguration { get; }

    /// <summary>
    /// Group types lists that the provider provides.
    /// </summary>
    public IList<GroupType> ProvidedGroupTypes { get; }

    /// <summary>
    /// Start identity provider run.
    /// Return Task are continues to run even if the task is completed.
    /// Run till work is done or the given cancellation token request cancellattion.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token to cancel provider job.</param>
    Task StartAsync(CancellationToken cancellationToken);
}
