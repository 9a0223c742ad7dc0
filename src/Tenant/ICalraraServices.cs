using System;
using System.Collections.Generic;
using Calrara.Fx.Models.Deployments;

namespace Calrara.Fx.Tenant
{
    /// <summary>
    /// Represent service that provide CalraraServiceDefinitions
    /// </summary>
    public interface ICalraraServices
    {
        /// <summary>
        /// Current CalraraService
        /// </summary>
        ICalraraServiceDefinition Current { get; }

        /// <summary>
        /// Get all CalraraServices
        /// </summary>
        IList<ICalraraServiceDefinition> All { get; }

        /// <summary>
        /// Get Calrara service(s) by extension
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        IList<ICalraraServiceDefinition> GetByExtension(CalraraExtension extension);

        /// <summary>
        /// Get service by id
        /// </summary>
        /// <param name="calraraServiceId"></param>
        /// <returns></returns>
        ICalraraServiceDefinition GetById(Guid calraraServiceId);
    }
}
