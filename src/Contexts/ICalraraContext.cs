using Calrara.Fx.Caching;
using Calrara.Fx.Models.Contexts;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Security;
using System;

namespace Calrara.Fx.Contexts
{
    /// <summary>
    /// A context that represents the current identity, tenant and deployment environment.
    /// </summary>
    public interface ICalraraContext
	{
        /// <summary>
        /// The current authenticated identity.
        /// </summary>
        AuthenticatableIdentity Identity { get; set; }
        /// <summary>
        /// Environment identifiers about the tenant and surrounding hosting environment
        /// </summary>
        CalraraEnvironmentContext Environment { get; set; }

		/// <summary>
		/// Remove identity and set to anonymous.
		/// </summary>
		void SetToAnonymousIdentity();
	}
}
