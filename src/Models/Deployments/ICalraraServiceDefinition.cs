using System;

namespace Calrara.Fx.Models.Deployments
{
    /// <summary>
    /// A platform service and where it is reached.
    /// </summary>
    public interface ICalraraServiceDefinition
    {
        /// <summary>
        /// The service's id.
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// The service's base URL.
        /// </summary>
        string Url { get; }
    }
}
