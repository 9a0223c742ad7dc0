using Calrara.Fx.Models.Identities.Synchronization;
using Calrara.Fx.Models.Language;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Calrara.Fx.Identities;

/// <summary>
/// Settings, sync state, scheduling and run logs for identity providers. Settings are stored per
/// provider id, while sync state is stored per state type T. The toggle and force methods return
/// the updated settings, so use the returned value rather than settings loaded earlier. A force
/// takes effect on the next scheduled run, not right away. GetNextScheduleRunDateTime uses the
/// current time when no start time is given and returns null when the cron expression yields no
/// next run. RemoveSyncStateAsync wipes all state for a provider, and for a system provider it
/// triggers setup again. EnsureProvidedSetupAsync is meant to run during tenant seeding.
/// CreateSyncRunInstance overwrites the supplied data when a run is already in progress. Log paging
/// starts at page 1.
/// </summary>
public interface IIdentityProviderService
{
    /// <summary>
    /// Ensure the provided identityprovider(System provider managed by Calrara) is correctly setup with sync state and settings.
    /// Intended to be called in OnTenantSeed.
    /// </summary>
    Task EnsureProvidedSetupAsync(IIdentityProviderWithSynchronization identityProvider);
        
    /// <summary>
    /// Returns the provider sync state.
    /// </summary>
    /// <typeparam name="T">The type of provider sync state.</typeparam>
    Task<T> GetSyncStateAsync<T>() where T : IdentityProviderSyncState, new();
        
    /// <summary>
    /// Create a new identity provider sync run instance.<br/>
    /// Supplied data will be overwitten if there is a current ongoing run.
    /// </summary>
    /// <param name="provider">Provider for syncrun.</param>
    /// <param name="syncRunInformation">Identity sync run data.</param>
    /// <param name="cancellationToken">Cancelleation token is used when update certain models right before run start.</param>
    /// <returns>The created synchronization run instance.</returns>
    Task<IIdentityProviderSynchronizationRun> CreateSyncRunInstance(IIdentityProviderWithSynchronization provider, IdentitySyncRunInformation syncRunInformation, CancellationToken cancellationToken);

    /// <summary>
    /// Return the next scheduled run time from a cron expression and UTC DateTime.
    /// </summary>
    /// <param name="cronExpression">Cron expression to use for scheduling.</param>
    /// <param name="dateTimeUtc">Start DateTime, if null now will be used.</param>
    /// <returns>Returns the next run time if found.</returns>
    DateTime? GetNextScheduleRunDateTime(string cronExpression, DateTime? dateTimeUtc = null);

    /// <summary>
    /// Loads the settings for an identity provider.
    /// </summary>
    /// <typeparam name="TSettings">Type of provider settings.</typeparam>
    /// <param name="providerId">Unique Guid for identity provider.</param>
    Task<TSettings> LoadSettingsAsync<TSettings> (Guid providerId) where TSettings : IdentityProviderSettings, new();

    /// <summary>
    /// Save configuration settings for a identity provider.
    /// </summary>
    /// <typeparam name="TSettings">Type of provider settings.</typeparam>
    /// <param name="providerId">Unique Guid for identity provider.</param>
    /// <param name="providerSettings">IdentityProviderSettings to save.</param>
    Task SaveSettingsAsync<TSettings>(Guid providerId, TSettings providerSettings);

    /// <summary>
    /// Retrieve the auto failover settings for one provider.
    /// </summary>
    /// <param name="providerId">Provider to retrieve for.</param>
    Task<IdentityProviderAutoFailoverSettings> LoadAutFailoverSettingsAsync(Guid providerId);

    /// <summary>
    /// Save autofailover settings for one provider.
    /// </summary>
    /// <param name="providerId">Identity provider.</param>
    /// <param name="providerSettings">Settings to save.</param>
    Task SaveAutoFailoverSettingsAsync(Guid providerId, IdentityProviderAutoFailoverSettings providerSettings);

    /// <summary>
    /// Retrieves all logged identity provider runs.
    /// </summary>
    /// <param name="providerId">Provider to retrieve for. Null for all.</param>
    /// <param name="pageNr">Requested data page(starting from 1).</param>
    /// <param name="pageSize">Requested data page size(default: 20).</param>
    /// <param name="sortColumn">Column to sort on.</param>
    /// <param name="sortDesc">Should be sorted on descending.</param>
    Task<(IList<IdentityProviderRunLog> Result, int ResultCount)> GetLogsAsync(Guid? providerId, int pageNr, int pageSize, string sortColumn, bool sortDesc = false);

    /// <summary>
    /// Force provider to do a full sync on next scheduled run.
    /// </summary>
    /// <param name="providerId">Provider to force.</param>
    Task<TSettings> ForceFullSyncAsync<TSettings>(Guid providerId) where TSettings : IdentityProviderSettings, new();

    /// <summary>
    /// Activate full logging for an identity provider.
    /// </summary>
    /// <param name="providerId">Provider to activate on.</param>
    Task<TSettings> ActivateFullLog<TSettings>(Guid providerId) where TSettings : IdentityProviderSettings, new();

    /// <summary>
    /// Toggle paused state of a running identity provider.
    /// </summary>
    /// <param name="providerId">Provider to pause/play.</param>
    Task<TSettings> TogglePauseAsync<TSettings>(Guid providerId) where TSettings : IdentityProviderSettings, new();

    /// <summary>
    /// Force provider to do a full users sync on next scheduled run.
    /// </summary>
    /// <param name="providerId">Provider to force.</param>
    Task<TSettings> ForceFullUserSyncAsync<TSettings>(Guid providerId) where TSettings : IdentityProviderSettings, new();
        
    /// <summary>
    /// Get the default language of the current tenant.
    /// </summary>
    Task<LanguageTag> GetTenantDefaultLanguage(LanguageTag defaultLanguage = LanguageTag.en);

    /// <summary>
    /// Remove identity provider state completely - if this a system provider, setup is also triggered again.
    /// </summary>
    /// <typeparam name="T">Identity provider type to remove.</typeparam>
    Task RemoveSyncStateAsync<T>() where T : IdentityProviderSyncState, new();
}
