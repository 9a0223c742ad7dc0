using Calrara.Fx.Models.CalraraCloudSyncTracking;
using Calrara.Fx.Models.Settings;
using Calrara.Fx.Models.Tenant;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Sync;

/// <summary>
/// Representing calrara cloud sync tracking service for <br/>
/// 1. Tracking Calrara Cloud Extensions sync history <br/>
/// 2. Notify users & admins about sync status 
/// </summary>
public interface ICalraraCloudSyncTrackingService
{
    /// <summary>
    /// Ensure sync definition exist based on identifier. Use this method to initialize record which is tracked
    /// </summary>
    /// <param name="id"></param>
    /// <param name="title"></param>
    /// <returns></returns>
    Task<CalraraCloudSyncTrackingDefinition> EnsureSyncDefinitionAsync(Guid id, string title);
    /// <summary>
    /// Add or update tracking record of specific definition along with emailReceivers
    /// </summary>
    /// <param name="trackingInstanceAddRequest"></param>
    /// <param name="contacts"></param>
    /// <returns></returns>
    Task<CalraraCloudSyncTrackingInstance> AddLastSyncInstanceAsync(CalraraCloudSyncTrackingInstanceAddOrUpdateRequest trackingInstanceAddRequest, List<string> contacts);

    /// <summary>
    /// Get a list of admin and user emails, whom are sync receivers
    /// </summary>
    /// <returns> TenantContact object where first item is admins and second item is users</returns>
    Task<TenantContact> GetTenantContactsAsync();

}
