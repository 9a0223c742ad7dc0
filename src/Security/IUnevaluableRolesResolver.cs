using Calrara.Fx.Models.Security;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Represents unevaluable role resovler to resolve callers' unevaluable roles 
    /// Evaluation is done at the end service with all context params passed to it
    /// </summary>
    public interface IUnevaluableRolesResolver
    {
        /// <summary>
        /// Returns unevaluable roles with result
        /// </summary>
        /// <param name="requiredRoles"></param>
        /// <returns></returns>
        ValueTask<(bool hasEvaluationSucceeded, Dictionary<Guid, RoleEvaluationResult> RoleResult)> ResolveAsync(IList<CalraraRole> requiredRoles, string contextParamsHash, bool removeCache = false);
    }
}
