namespace Calrara.Fx.Security
{
    /// <summary>
    /// This class contains a definition of a service interface with a HTTP verb and route for each method hosted by the<br/>
    /// MediaflowService Api
    /// </summary>
    public partial class HttpContract
    {
        

        /// <summary>
        /// This class contains a definition of a service interface with a HTTP verb and route for each method hosted by the<br/>
        /// MediaflowService Api
        /// </summary>
        public class MediaflowService
        {
            /// <summary>
            /// Defines the service routes
            /// </summary>
            public static class Routes
            {
                /// <summary>
                /// Defines the base route
                /// </summary>
                public const string BaseRoute = "api/mediaflow";
                /// <summary>
                /// Defines the api route for the GetAuthenticationInfo operation.
                /// Methods: GET
                /// </summary>
                public const string GetAuthenticationInfo = BaseRoute + "/authenticationinfo";
            }

        }
    }
}
