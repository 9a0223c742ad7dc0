using System;
using Calrara.Fx.Models.Identities;

namespace Calrara.Fx.Constants
{
    /// <summary>
    /// Fixed identities of the security model.
    /// </summary>
    public static class Security
    {
        public static class Identity
        {
            /// <summary>
            /// Holds the bindings that override a resource's rules; it is no real group.
            /// </summary>
            public static readonly GroupIdentity OverridenRulesBindingIdentity = new(new Guid("0b7c7d9e-3e55-4f0a-8f5c-000000000001"));

            /// <summary>
            /// The identity of a visitor who has not signed in.
            /// </summary>
            public static readonly AnonymousIdentity DefaultAnonymousIdentity = new(new Guid("0b7c7d9e-3e55-4f0a-8f5c-000000000002"));
        }
    }
}
