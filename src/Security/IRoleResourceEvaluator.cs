using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.Security;

namespace Calrara.Fx.Security
{
#nullable enable
    /// <summary>
    /// Represents the role evaluator evaluate role and retrieve resource/App Instance information about the role<br/>
    /// The evaluator is been used by the core service and deployer service (Note: Because deployer service can't access Calrara security libs)
    /// </summary>
    public interface IRoleResourceEvaluator : IRoleEvaluator
    {
        /// <summary>
        /// Get the role resource
        /// </summary>
        /// <returns></returns>
        ValueTask<string> GetRoleResourceAsync();

        /// <summary>
        /// Get the role resource
        /// </summary>
        /// <returns></returns>
        ValueTask<string> GetRoleResourceAsync(Dictionary<string, string> context);

        /// <summary>
        /// This is required when instance scope is set on the role (Note: this is not required on calling endpoint with special context which will resolve resource dynamically)
        /// </summary>
        /// <returns></returns>
        ValueTask<Guid?> GetConnectedAppInstanceIdAsync();

        /// <summary>
        /// This is required when instance scope is set on the role (Note: this is not required on calling endpoint with special context which will resolve resource dynamically)
        /// </summary>
        /// <returns></returns>
        ValueTask<Guid?> GetConnectedAppInstanceIdAsync(Dictionary<string, string> context);

    }
}
#nullable disable
