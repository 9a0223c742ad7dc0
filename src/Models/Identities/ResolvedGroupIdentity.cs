using Calrara.Fx.Models.Properties.Definitions;
using System;
using System.Collections.Generic;

namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// A group as its identity provider knows it.
    /// </summary>
    public class ResolvedGroupIdentity : ResolvedIdentity
    {
        public ResolvedGroupIdentity()
        {
            Type = IdentityTypes.Group;
        }

        /// <summary>
        /// The identity provider that resolved the group.
        /// </summary>
        public Guid ProviderId { get; set; }

        /// <summary>
        /// The provider's type of group (security, dynamic, M365, ...).
        /// </summary>
        public Guid GroupTypeId { get; set; }

        /// <summary>
        /// The group's id at the provider; for Azure AD, the object id.
        /// </summary>
        public string ProviderIdentity { get; set; }

        /// <summary>
        /// The group's values of bound properties (e.g. its e-mail).
        /// </summary>
        public List<PropertyBindingValue> PropertyValues { get; set; } = new List<PropertyBindingValue>();
    }
}
