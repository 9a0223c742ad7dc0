using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
#nullable enable
    /// <summary>
    /// Represents the role permission evaluator evaluate role and return permission information about the role<br/>
    /// The evaluator is been used by the core service and deployer service (Note: Because deployer service can't access Calrara security libs)
    /// </summary>
    public interface IRolePermissionEvaluator: IRoleEvaluator
    {
        /// <summary>
        /// Evaluate permission on role
        /// </summary>
        /// <returns></returns>
        ValueTask<bool> EvaluateRoleAsync();
    }
}
