using Calrara.Fx.Models.Environment;

namespace Calrara.Fx.Models.Contexts
{
    /// <summary>
    /// Identifiers of the tenant and the hosting environment around it.
    /// </summary>
    public class CalraraEnvironmentContext
    {
        /// <summary>
        /// The backend runtime the tenant runs on.
        /// </summary>
        public CalraraBackendRuntime BackendRuntime { get; set; }
    }
}
