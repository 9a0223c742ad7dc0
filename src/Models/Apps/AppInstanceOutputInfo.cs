using System;

namespace Calrara.Fx.Models.Apps
{
    /// <summary>
    /// The output of an app instance: its id, template id and definition id.
    /// </summary>
    public class AppInstanceOutputInfo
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
