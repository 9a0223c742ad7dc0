using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.TargetingProperties;

namespace Calrara.Fx.TargetingProperties;

/// <summary>
/// Targeting properties and users' targeting results, read from the platform on every call.
/// </summary>
public interface ITargetingPropertyServiceWithoutCache
{
  /// <summary>
  /// The properties neither removed nor terminated.
  /// </summary>
  ValueTask<List<ITargetingProperty>> GetAllAsync();

  /// <summary>
  /// The property, or null when there is none with that id.
  /// </summary>
  ValueTask<ITargetingProperty> GetByIdAsync(Guid id);

  /// <summary>
  /// Creates the property, a <see cref="TargetingProperty{T}"/> of <see cref="TargetingPropertyData"/>.
  /// </summary>
  ValueTask<ITargetingProperty> CreatePropertyAsync(ITargetingProperty property);

  /// <summary>
  /// Replaces the property with the same id.
  /// </summary>
  ValueTask<ITargetingProperty> UpdatePropertyAsync(ITargetingProperty property);

  /// <summary>
  /// Removes the property; it can be restored.
  /// </summary>
  Task RemovePropertyAsync(Guid id);

  /// <summary>
  /// The current user's results of every property.
  /// </summary>
  ValueTask<List<ITargetingPropertyResult>> GetUserTargetingPropertyResultAsync(ITargetingPropertyService targetingPropertyService, bool forceRefreshCache = false);

  /// <summary>
  /// The given user's results of every property, with whether they could be worked out.
  /// </summary>
  ValueTask<TargetingPropertyResultWithStatus> GetUserTargetingPropertyResultWithStatusAsync(ITargetingPropertyService targetingPropertyService, AuthenticatableIdentity userIdentity, bool forceRefreshCache = false);

  /// <summary>
  /// Drops the results kept for the user, so they are worked out again.
  /// </summary>
  ValueTask InvalidateUserTargetingPropertyResultCacheAsync(AuthenticatableIdentity userIdentity);

  /// <summary>
  /// Terminates the property; it can be restored.
  /// </summary>
  Task TerminatePropertyAsync(Guid id);

  /// <summary>
  /// Brings a removed or terminated property back.
  /// </summary>
  ValueTask<ITargetingProperty> RestorePropertyAsync(Guid id);
}
