using System;

namespace Calrara.Fx.Models
{
    /// <summary>
    /// Fixed ids shared by the platform's services.
    /// </summary>
    public static class SharedConstants
    {
        /// <summary>
        /// The platform services a client can address.
        /// </summary>
        public static class CalraraServices
        {
            /// <summary>
            /// The core platform service.
            /// </summary>
            public static class Core
            {
                public static readonly Guid Id = new("c0e1a7a2-5b3e-4f8e-9d1a-2f6b7c8d9e01");
            }

            /// <summary>
            /// The cloud API.
            /// </summary>
            public static class CloudApi
            {
                public static readonly Guid Id = new("c0e1a7a2-5b3e-4f8e-9d1a-2f6b7c8d9e02");
            }

            /// <summary>
            /// The translator service.
            /// </summary>
            public static class Translator
            {
                public static readonly Guid Id = new("c0e1a7a2-5b3e-4f8e-9d1a-2f6b7c8d9e03");
            }
        }

        /// <summary>
        /// The built-in identity providers, group types and identity properties.
        /// </summary>
        public static class IdentityProperties
        {
            public static class BuiltInIdentityProviderIds
            {
                /// <summary>
                /// The built-in Azure AD provider of users and groups.
                /// </summary>
                public static readonly Guid DefaultAd = new("d3f1a0b2-6c4e-4a7d-8e21-5b9c0a1e2f01");
            }

            public static class BuiltInGroupTypeIds
            {
                public static readonly Guid AzureAdSecurity = new("d3f1a0b2-6c4e-4a7d-8e21-5b9c0a1e2f11");
                public static readonly Guid AzureAdDynamicGroup = new("d3f1a0b2-6c4e-4a7d-8e21-5b9c0a1e2f12");
                public static readonly Guid M365 = new("d3f1a0b2-6c4e-4a7d-8e21-5b9c0a1e2f13");
            }

            public static class BuiltInProperties
            {
                public static class GroupIdentityProperties
                {
                    /// <summary>
                    /// A group's e-mail.
                    /// </summary>
                    public static class Email
                    {
                        public static readonly Guid BindingId = new("d3f1a0b2-6c4e-4a7d-8e21-5b9c0a1e2f21");
                    }
                }
            }
        }
    }
}
