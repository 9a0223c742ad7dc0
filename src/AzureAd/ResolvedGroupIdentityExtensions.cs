using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Properties.Definitions;
using static Calrara.Fx.Models.SharedConstants.IdentityProperties;

namespace Calrara.Fx.AzureAd
{
    /// <summary>
    /// Extension methods for ResolvedGroupIdentity models.
    /// </summary>
    public static class ResolvedGroupIdentityExtensions
    {
        /// <summary>
        /// Determines if the group is resolved by the built-in azure ad group provider.
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <returns>True if the group is resolved by the built-in azure ad group provider.</returns>
        public static bool IsAzureAdGroup(this ResolvedGroupIdentity identity)
        {
            // Only the provider id is compared, so any group type from this provider counts,
            // including security, dynamic and M365 groups.
            return identity.ProviderId == BuiltInIdentityProviderIds.DefaultAd;
        }
        /// <summary>
        /// Determines if the group is resolved by the built-in azure ad group provider and if the group is a security group.
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <returns>True if the group is an azure ad security group.</returns>
        public static bool IsAzureAdSecurityGroup(this ResolvedGroupIdentity identity)
        {
            // Checks the provider first so a group type id from another provider is never read as
            // a built-in security group.
            return identity.IsAzureAdGroup() && identity.GroupTypeId == BuiltInGroupTypeIds.AzureAdSecurity;
        }
        /// <summary>
        /// Determines if the group is resolved by the built-in azure ad group provider and if the group is a dynamic group (dynamically managed by azure ad).
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <returns>True if the group is an azure ad dynamic group.</returns>
        public static bool IsAzureAdDynamicGroup(this ResolvedGroupIdentity identity)
        {
            // Both the provider and the group type must match; a dynamic group type from any other
            // provider returns false.
            return identity.IsAzureAdGroup() && identity.GroupTypeId == BuiltInGroupTypeIds.AzureAdDynamicGroup;
        }
        /// <summary>
        /// Determines if the group is resolved by the built-in azure ad group provider and if the group is a m365 group.
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <returns>True if the group is an m365 group.</returns>
        public static bool IsM365Group(this ResolvedGroupIdentity identity)
        {
            // Both the provider and the group type must match; an M365 type id alone is not
            // enough.
            return identity.IsAzureAdGroup() && identity.GroupTypeId == BuiltInGroupTypeIds.M365;
        }
        /// <summary>
        /// Resolves the ObjectId of a azure ad group.
        /// </summary>
        /// <param name="identity">The identity. Only works for groups resolved with <c>BuiltInIdentityProviderIds.DefaultAd</c>.</param>
        /// <returns>The ObjectId, <c>Guid.Empty</c> if identity is not a group resolved with built-in azure ad group provider.</returns>
        public static Guid GetAzureAdObjectId(this ResolvedGroupIdentity identity)
        {
            // Groups from other providers may use a provider identity that is not an object id, so
            // they are not parsed.
            if (!identity.IsAzureAdGroup())
            {
                return Guid.Empty;
            }

            // The provider identity holds the object id as text; null or malformed text fails the
            // parse rather than throwing.
            if (Guid.TryParse(identity.ProviderIdentity, out var objectId))
            {
                return objectId;
            }

            // Guid.Empty is the shared "no object id" result for both a foreign provider and an
            // unparsable identity.
            return Guid.Empty;
        }
        /// <summary>
        /// Resolves the mail address of a azure ad group.
        /// </summary>
        /// <param name="identity">The identity. Only works for groups resolved with <c>BuiltInIdentityProviderIds.DefaultAd</c>.</param>
        /// <returns>The mail address, null if identity is not a group resolved with built-in azure ad group provider or mail value.</returns>
        public static string? GetAzureAdGroupMail(this ResolvedGroupIdentity identity)
        {
            // The email property binding is only read for groups from the built-in provider.
            if (!identity.IsAzureAdGroup())
            {
                return null;
            }

            // SingleOrDefault throws if more than one value is bound to the email property; none
            // found gives null and skips the conversion.
            var mailValue = identity.PropertyValues.SingleOrDefault(x => x.PropertyBindingId == BuiltInProperties.GroupIdentityProperties.Email.BindingId)?.ToValue<EmailPropertyValue>();
            if (mailValue == null)
            {
                return null;
            }

            // A bound email property with no value also yields null.
            return mailValue.Value?.Email;
        }
    }
}
