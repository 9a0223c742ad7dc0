using Calrara.Fx.Models.Contexts;
using Calrara.Fx.Models.Identities;

namespace Calrara.Fx.Contexts
{
    /// <summary>
    /// The default context of a scope: the current identity and the environment.
    /// </summary>
    internal class CalraraContext : ICalraraContext
    {
        public AuthenticatableIdentity Identity { get; set; }

        public CalraraEnvironmentContext Environment { get; set; }

        /// <summary>
        /// Sets the identity to the default anonymous identity.
        /// </summary>
        public void SetToAnonymousIdentity()
        {
            Identity = Constants.Security.Identity.DefaultAnonymousIdentity;
        }
    }
}
