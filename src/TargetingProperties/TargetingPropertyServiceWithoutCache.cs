/*
 * Manages targeting properties by calling the service API over HTTP on every request; nothing is
 * cached locally. Each public method forwards to a private contract client and returns the Data of
 * its reply. The client sends the request, validates the HTTP response, reads the body into
 * concrete TargetingProperty<TargetingPropertyData> or TargetingPropertyResult types and checks
 * the success code. Where the contract expects interface types, it then re-wraps the data with
 * ApiUtils.CreateSuccessResponse. Only the current-user result query switches the HTTP client to
 * RunAsCurrentUser(true).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Models.TargetingProperties;
using Calrara.Fx.Utilities;

namespace Calrara.Fx.TargetingProperties;

internal class TargetingPropertyServiceWithoutCache : ITargetingPropertyServiceWithoutCache
{
  private TargetingPropertyServiceHttpClient TargetingPropertyHttpClient { get; }
  /// <summary>
  /// Each instance builds its own contract client around the injected HTTP client.
  /// </summary>
  public TargetingPropertyServiceWithoutCache(IConfiguredHttpClient<CalraraServiceApi> calraraHttpClient) => TargetingPropertyHttpClient = new TargetingPropertyServiceHttpClient(calraraHttpClient);
  
  public async ValueTask<List<ITargetingProperty>> GetAllAsync()
  {
    var apiResponse = await TargetingPropertyHttpClient.GetAllAsync();
    return apiResponse.Data;
  }
  
  public async ValueTask<ITargetingProperty> GetByIdAsync(Guid id)
  {
    var apiResponse = await TargetingPropertyHttpClient.GetByIdAsync(id);
    return apiResponse.Data;
  }
  
  public async ValueTask<ITargetingProperty> CreatePropertyAsync(ITargetingProperty property)
  {
    // The explicit cast means any ITargetingProperty that is not a
    // TargetingProperty<TargetingPropertyData> throws InvalidCastException before any request is
    // sent.
    var apiResponse = await TargetingPropertyHttpClient.CreatePropertyAsync((TargetingProperty<TargetingPropertyData>) property);
    return apiResponse.Data;
  }
  
  public async ValueTask<ITargetingProperty> UpdatePropertyAsync(ITargetingProperty property)
  {
    // Same cast rule as create: only TargetingProperty<TargetingPropertyData> instances can be
    // passed through.
    var apiResponse = await TargetingPropertyHttpClient.UpdatePropertyAsync((TargetingProperty<TargetingPropertyData>) property);
    return apiResponse.Data;
  }
  
  public async Task RemovePropertyAsync(Guid id) => await TargetingPropertyHttpClient.RemovePropertyAsync(id);
  
  public async ValueTask<List<ITargetingPropertyResult>> GetUserTargetingPropertyResultAsync(ITargetingPropertyService targetingPropertyService, bool forceRefreshCache = false)
  {
    // The request carries no user argument; the contract client switches to RunAsCurrentUser(true)
    // for this call.
    var apiResponse = await TargetingPropertyHttpClient.GetUserTargetingPropertyResultAsync();
    return apiResponse.Data;
  }
  
  public async ValueTask<TargetingPropertyResultWithStatus> GetUserTargetingPropertyResultWithStatusAsync(ITargetingPropertyService targetingPropertyService, AuthenticatableIdentity userIdentity, bool forceRefreshCache = false)
  {
    var apiResponse = await TargetingPropertyHttpClient.GetUserTargetingPropertyResultWithStatusAsync(userIdentity);
    return apiResponse.Data;
  }
  
  /// <summary>
  /// The identity is turned into a string by an explicit cast and sent as the userIdentityUid query
  /// value of a DELETE.
  /// </summary>
  public async ValueTask InvalidateUserTargetingPropertyResultCacheAsync(AuthenticatableIdentity userIdentity) => await TargetingPropertyHttpClient.InvalidateTargetingPropertyResultCacheAsync((string)userIdentity);
  
  public async Task TerminatePropertyAsync(Guid id) => await TargetingPropertyHttpClient.TerminatePropertyAsync(id);
  
  public async ValueTask<ITargetingProperty> RestorePropertyAsync(Guid id)
  {
    var apiResponse = await TargetingPropertyHttpClient.RestorePropertyAsync(id);
    return apiResponse.Data;
  }
  
  //Internal Classes
  private class TargetingPropertyServiceHttpClient : HttpContract.TargetingPropertyService.Interface
  {
    #region Dependency Injection
    
    /// <summary>
    /// Stored as injected; unlike the tags client, RunAsCurrentUser is applied per call, and only
    /// for the current-user result query.
    /// </summary>
    private IConfiguredHttpClient<CalraraServiceApi> CalraraHttpClient { get; }
    
    public TargetingPropertyServiceHttpClient(IConfiguredHttpClient<CalraraServiceApi> calraraHttpClient) => CalraraHttpClient = calraraHttpClient;
    
    #endregion Dependency Injection
  
    public async ValueTask<ApiResponse<List<ITargetingProperty>>> GetAllAsync()
    {
      var message = await CalraraHttpClient.GetAsync("api/targetingproperties");
      await message.ValidateAsync(nameof(GetAllAsync));
      // The body is read as a list of the concrete type, then each item is cast to
      // ITargetingProperty and placed in a new success response, because a List of the concrete
      // type cannot be returned as a List of the interface. If Data is null, Select throws.
      var result = await message.Content.ReadAsJsonAsync<ApiResponse<List<TargetingProperty<TargetingPropertyData>>>>();
      result.EnsureSuccessCode();
      return ApiUtils.CreateSuccessResponse(result.Data
        .Select(i => (ITargetingProperty)i)
        .ToList());
    }
    
    public async ValueTask<ApiResponse<ITargetingProperty>> GetByIdAsync(Guid id)
    {
      var message = await CalraraHttpClient.GetAsync($"api/targetingproperties/{id}");
      await message.ValidateAsync(nameof(GetByIdAsync));
      var result = await message.Content.ReadAsJsonAsync<ApiResponse<TargetingProperty<TargetingPropertyData>>>();
      result.EnsureSuccessCode();
      // The explicit type argument makes the new response an ApiResponse<ITargetingProperty>;
      // inferring it from result.Data would give the concrete type, which does not match the
      // return type.
      return ApiUtils.CreateSuccessResponse<ITargetingProperty>(result.Data);
    }
    
    public async ValueTask<ApiResponse<ITargetingProperty>> CreatePropertyAsync(TargetingProperty<TargetingPropertyData> property)
    {
      var message = await CalraraHttpClient.PostAsJsonAsync("api/targetingproperties", property);
      await message.ValidateAsync(nameof(CreatePropertyAsync));
      var result = await message.Content.ReadAsJsonAsync<ApiResponse<TargetingProperty<TargetingPropertyData>>>();
      result.EnsureSuccessCode();
      return ApiUtils.CreateSuccessResponse<ITargetingProperty>(result.Data);
    }
    
    public async ValueTask<ApiResponse<ITargetingProperty>> UpdatePropertyAsync(TargetingProperty<TargetingPropertyData> property)
    {
      // Update uses PUT on the same collection route that create POSTs to.
      HttpResponseMessage message = await CalraraHttpClient.PutAsJsonAsync("api/targetingproperties", property);
      await message.ValidateAsync(nameof(UpdatePropertyAsync));
      var result = await message.Content.ReadAsJsonAsync<ApiResponse<TargetingProperty<TargetingPropertyData>>>();
      result.EnsureSuccessCode();
      return ApiUtils.CreateSuccessResponse<ITargetingProperty>(result.Data);
    }
    
    public async ValueTask<ApiResponse> RemovePropertyAsync(Guid id)
    {
      HttpResponseMessage message = await CalraraHttpClient.DeleteAsync($"api/targetingproperties/{id}");
      await message.ValidateAsync(nameof(RemovePropertyAsync));
      var result = await message.Content.ReadAsJsonAsync<ApiResponse>();
      result.EnsureSuccessCode();
      return result;
    }
    
    public async ValueTask<ApiResponse<List<ITargetingPropertyResult>>> GetUserTargetingPropertyResultAsync()
    {
      // This is the only request sent as the current user; it posts an empty string as the JSON
      // body to the result route.
      HttpResponseMessage message = await CalraraHttpClient.RunAsCurrentUser(true).PostAsJsonAsync("api/targetingproperties/result", string.Empty);
      await message.ValidateAsync(nameof(GetUserTargetingPropertyResultAsync));
      // Results are read as the concrete TargetingPropertyResult and cast item by item to the
      // interface, the same way GetAllAsync handles properties.
      var result = await message.Content.ReadAsJsonAsync<ApiResponse<List<TargetingPropertyResult>>>();
      result.EnsureSuccessCode();
      return ApiUtils.CreateSuccessResponse(result.Data
        .Select(i => (ITargetingPropertyResult)i)
        .ToList());
    }
    
    public async ValueTask<ApiResponse<TargetingPropertyResultWithStatus>> GetUserTargetingPropertyResultWithStatusAsync(AuthenticatableIdentity userIdentity)
    {
      // Unlike the current-user query above, the identity to evaluate is posted as the body and
      // the plain client is used.
      HttpResponseMessage message = await CalraraHttpClient.PostAsJsonAsync("api/targetingproperties/resultWithStatus", userIdentity);
      await message.ValidateAsync(nameof(GetUserTargetingPropertyResultWithStatusAsync));
      var result = await message.Content.ReadAsJsonAsync<ApiResponse<TargetingPropertyResultWithStatus>>();
      result.EnsureSuccessCode();
      // Data already has the contract's type, so it is re-wrapped without any conversion.
      return ApiUtils.CreateSuccessResponse(result.Data);
    }
    
    public async ValueTask<ApiResponse> InvalidateTargetingPropertyResultCacheAsync(string userIdentityUid)
    {
      // The uid goes into the query string of a DELETE on the result route, which is the same
      // route the current-user query posts to.
      HttpResponseMessage message = await CalraraHttpClient.AddQueryParameters("userIdentityUid", userIdentityUid, false)
        .DeleteAsync("api/targetingproperties/result");
      await message.ValidateAsync(nameof(InvalidateTargetingPropertyResultCacheAsync));
      var result = await message.Content.ReadAsJsonAsync<ApiResponse>();
      result.EnsureSuccessCode();
      return result;
    }
    
    public async ValueTask<ApiResponse> TerminatePropertyAsync(Guid id)
    {
      // Terminate and restore send the id only as a query parameter on a POST with no body.
      HttpResponseMessage message = await CalraraHttpClient.AddQueryParameters("id", id.ToString())
        .PostAsync("api/targetingproperties/terminate");
      await message.ValidateAsync(nameof(TerminatePropertyAsync));
      var result = await message.Content.ReadAsJsonAsync<ApiResponse>();
      result.EnsureSuccessCode();
      return result;
    }
    
    public async ValueTask<ApiResponse<ITargetingProperty>> RestorePropertyAsync(Guid id)
    {
      HttpResponseMessage message = await CalraraHttpClient.AddQueryParameters("id", id.ToString())
        .PostAsync("api/targetingproperties/restore");
      await message.ValidateAsync(nameof(RestorePropertyAsync));
      // Restore reads back the property and re-wraps it as ITargetingProperty, as GetByIdAsync
      // does.
      var result = await message.Content.ReadAsJsonAsync<ApiResponse<TargetingProperty<TargetingPropertyData>>>();
      result.EnsureSuccessCode();
      return ApiUtils.CreateSuccessResponse<ITargetingProperty>(result.Data);
    }
  }
}
