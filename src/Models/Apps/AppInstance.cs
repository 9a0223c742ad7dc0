using System;

namespace Calrara.Fx.Models.Apps
{
    /// <summary>
    /// An installed application.
    /// </summary>
    public class AppInstance
    {
        /// <summary>
        /// The app instance's id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The id of the template it was created from.
        /// </summary>
        public Guid AppTemplateId { get; set; }

        /// <summary>
        /// The id of its app definition.
        /// </summary>
        public Guid AppDefinitionId { get; set; }
    }
}
