/*
 * Declares the client-side contract for targeting properties, reached as
 * HttpContract.TargetingPropertyService.Interface; the outer class is partial, so further nested
 * contracts can be added to it in other declarations.
 */
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Shared;
using Calrara.Fx.Models.TargetingProperties;

namespace Calrara.Fx.TargetingProperties;

/// <summary>
/// Only a namespace for nested contracts; the private constructor keeps it from being created.
/// </summary>
public sealed partial class HttpContract
{
  private HttpContract() { }

  public class TargetingPropertyService
  {
    /// <summary>
    /// Client-side contract of the targeting property routes (api/targetingproperties).
    /// </summary>
    public interface Interface
    {
      ValueTask<ApiResponse<List<ITargetingProperty>>> GetAllAsync();

      ValueTask<ApiResponse<ITargetingProperty>> GetByIdAsync(Guid id);

      /// <summary>
      /// Create and update take the concrete TargetingProperty&lt;TargetingPropertyData&gt; but
      /// answer with the ITargetingProperty interface, as the reads do.
      /// </summary>
      ValueTask<ApiResponse<ITargetingProperty>> CreatePropertyAsync(TargetingProperty<TargetingPropertyData> property);

      ValueTask<ApiResponse<ITargetingProperty>> UpdatePropertyAsync(TargetingProperty<TargetingPropertyData> property);

      ValueTask<ApiResponse> RemovePropertyAsync(Guid id);

      /// <summary>
      /// Takes no identity, while the with-status variant below is given an
      /// AuthenticatableIdentity.
      /// </summary>
      ValueTask<ApiResponse<List<ITargetingPropertyResult>>> GetUserTargetingPropertyResultAsync();

      ValueTask<ApiResponse<TargetingPropertyResultWithStatus>> GetUserTargetingPropertyResultWithStatusAsync(AuthenticatableIdentity userIdentity);

      /// <summary>
      /// Takes the user identity's uid as a string rather than an identity object.
      /// </summary>
      ValueTask<ApiResponse> InvalidateTargetingPropertyResultCacheAsync(string userIdentityUid);

      ValueTask<ApiResponse> TerminatePropertyAsync(Guid id);

      ValueTask<ApiResponse<ITargetingProperty>> RestorePropertyAsync(Guid id);
    }
  }
}
