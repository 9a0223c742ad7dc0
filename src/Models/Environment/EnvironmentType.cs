namespace Calrara.Fx.Models.Environment
{
    /// <summary>
    /// A backend runtime, told apart by its Value.
    /// </summary>
    public class CalraraBackendRuntime
    {
        /// <summary>
        /// The name of the runtime.
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// The kinds of environment a Calrara service runs in.
    /// </summary>
    public static class EnvironmentType
    {
        /// <summary>
        /// The known backend runtimes.
        /// </summary>
        public static class CalraraBackendRuntimes
        {
            /// <summary>
            /// An on-premises SharePoint Server backend.
            /// </summary>
            public static CalraraBackendRuntime SharePointServer { get; } = new CalraraBackendRuntime { Value = "SharePointServer" };

            /// <summary>
            /// A Microsoft 365 backend.
            /// </summary>
            public static CalraraBackendRuntime M365 { get; } = new CalraraBackendRuntime { Value = "M365" };
        }
    }
}
