using Calrara.Fx.Models.EnterpriseProperties;

namespace Calrara.Fx.Models.PropertyArchives
{
    /// <summary>
    /// The record of a terminated enterprise property.
    /// </summary>
    public class PropertyArchive
    {
        /// <summary>
        /// The property as it was when it was terminated.
        /// </summary>
        public EnterprisePropertyDefinition Definition { get; set; }
    }
}
