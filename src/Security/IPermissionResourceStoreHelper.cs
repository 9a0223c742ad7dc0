using Calrara.Fx.Models.Security;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Represents the resource store helper
    /// </summary>
    public interface IPermissionResourceStoreHelper
    {
        /// <summary>
        /// Process unevaluable roles based on evaluator type e.g. python
        /// </summary>
        /// <param name="roleIds">required role need to evaluation.</param>
        /// <param name="contextParams">contextParams which need to evaluate</param>
        /// <param name="serviceId"> serviceId belongs to required roles</param>
        /// <returns></returns>
        ValueTask<(bool hasEvaluationSucceeded, Dictionary<Guid, RoleEvaluationResult> RoleResult)> GetUnevaluableRolesResultAsync(List<Guid> roleIds, Guid serviceId, Dictionary<string, string> contextParams);
    }
}
