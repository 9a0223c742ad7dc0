using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Calrara.Fx.Models.Security;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Represents internal service role resource resolver to get resource info 
    /// </summary>
    public interface IRoleResourceResolver
    {
        /// <summary>
        /// Get resource info respect to given role
        /// </summary>
        /// <param name="role"></param>
        /// <param name="apiRolesDictionary"></param>
        /// <param name="context">Context to resolve role resource</param>
        ValueTask<RoleEvaluationResult> GetResourceInfoAsync(CalraraRole role, Dictionary<Guid, CalraraRole> apiRolesDictionary, Dictionary<string, string> context = null);
    }
}
