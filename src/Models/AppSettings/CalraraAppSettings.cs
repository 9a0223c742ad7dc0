using System;

namespace Calrara.Fx.Models.AppSettings
{
    /// <summary>
    /// The service's settings, bound from the configuration section "CalraraAppSettings".
    /// </summary>
    public class CalraraAppSettings
    {
        public CalraraSecuritySettings CalraraSecuritySettings { get; set; } = new CalraraSecuritySettings();

        public CalraraEnvironmentSettings CalraraEnvironmentSettings { get; set; } = new CalraraEnvironmentSettings();
    }

    /// <summary>
    /// The service's own credentials.
    /// </summary>
    public class CalraraSecuritySettings
    {
        public Guid ClientId { get; set; }

        public string ClientSecret { get; set; }
    }

    /// <summary>
    /// The tenant the service runs for.
    /// </summary>
    public class CalraraEnvironmentSettings
    {
        public Guid AzureTenantId { get; set; }

        /// <summary>
        /// Sent only when set.
        /// </summary>
        public Guid? TenantId { get; set; }
    }
}
