using Calrara.Fx.Models.Identities;

namespace Calrara.Fx.Identities;

/// <summary>
/// Helper that decides whether a resolved user identity supports SharePoint profiles.
/// </summary>
public interface IIdentityHelper
{
    /// <summary>
    /// Determines if an identitiy supports SharePoint profiles.
    /// </summary>
    /// <param name="resolvedIdentity">Resolved identitiy to determine support for.</param>
    /// <returns>Boolean representing if the identity supports sharepoint profiles or not.</returns>
    bool IsIdentitySupportSharePointProfile(ResolvedUserIdentity resolvedIdentity);
}
