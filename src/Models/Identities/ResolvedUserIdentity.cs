using System;

namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// A user as its identity provider knows it.
    /// </summary>
    public class ResolvedUserIdentity : ResolvedIdentity
    {
        public ResolvedUserIdentity()
        {
            Type = IdentityTypes.User;
        }

        /// <summary>
        /// The identity provider that resolved the user.
        /// </summary>
        public Guid ProviderId { get; set; }

        /// <summary>
        /// The user's id at the provider; for Azure AD, the object id.
        /// </summary>
        public string ProviderIdentity { get; set; }

        /// <summary>
        /// What the provider keeps about the user; for Azure AD, <see cref="AdUserProviderData"/>.
        /// </summary>
        public object ProviderData { get; set; }
    }
}
