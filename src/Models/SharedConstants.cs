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
    }
}
