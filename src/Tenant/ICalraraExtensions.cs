using System.Collections.Generic;
using Calrara.Fx.Models.Deployments;

namespace Calrara.Fx.Tenant
{
    /// <summary>
    /// Represent service that provide CalraraExtensions
    /// </summary>
    public interface ICalraraExtensions
    {
        /// <summary>
        /// Get current CalraraExtension
        /// </summary>
        CalraraExtension Current { get; }

        /// <summary>
        /// Get all extensions
        /// </summary>
        IList<CalraraExtension> All { get; }
    }
}
