using System;
using Microsoft.Extensions.DependencyInjection;
using Calrara.Fx.Models.Extensions;
using Calrara.Fx.Models.Identities;
using static Calrara.Fx.Models.SharedConstants.IdentityProperties;

namespace Calrara.Fx.AzureAd
{
    /// <summary>
    /// Extension methods for "ResolvedUserIdentity" models.
    /// </summary>
    public static class ResolvedUserIdentityExtensions
    {
        /// <summary>
        /// Determines if the user is resolved by the built-in azure ad user provider.
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <returns>True if the user is resolved by the built-in azure ad user provider.</returns>
        public static bool IsAzureAdUser(this ResolvedUserIdentity identity)
        {
            // A null identity returns false here, so callers that go through this check also
            // handle null.
            return identity != null
                   && identity.Type == IdentityTypes.User
                   && identity.ProviderId == BuiltInIdentityProviderIds.DefaultAd;
        }

        /// <summary>
        /// Determines if the user is an external user in azure ad.
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <returns>True if the user is an external user.</returns>
        public static bool IsAzureAdExternalUser(this ResolvedUserIdentity identity)
        {
            // Provider data is only cast to the AD shape once the provider is known to be the
            // built-in one.
            if (!identity.IsAzureAdUser())
            {
                return false;
            }

            // Missing provider data counts as not external rather than failing the cast.
            if(identity.ProviderData == null)
            {
                return false;
            }

            return identity.ProviderData.CastTo<AdUserProviderData>().IsExternal;
        }

        /// <summary>
        /// Resolves the ObjectId of a azure user.
        /// </summary>
        /// <param name="identity">The identity. Only works for users resolved with <c>BuiltInIdentityProviderIds.DefaultAd</c>.</param>
        /// <returns>The azure ad object id, <c>Guid.Empty</c> if identity is not a azure ad user.</returns>
        public static Guid GetAzureAdObjectId(this ResolvedUserIdentity identity)
        {
            // Users from other providers never yield an object id, even if their identity text
            // would parse as a Guid.
            if (!identity.IsAzureAdUser())
            {
                return Guid.Empty;
            }

            // Null or malformed identity text gives Guid.Empty instead of throwing.
            if (Guid.TryParse(identity.ProviderIdentity, out var objectId))
            {
                return objectId;
            }

            return Guid.Empty;
        }
    }
}
