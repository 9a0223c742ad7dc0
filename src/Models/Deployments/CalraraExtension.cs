using System;

namespace Calrara.Fx.Models.Deployments
{
    /// <summary>
    /// An extension deployed on the platform.
    /// </summary>
    public class CalraraExtension
    {
        /// <summary>
        /// The extension's id.
        /// </summary>
        public Guid ExtensionId { get; set; }
    }
}
