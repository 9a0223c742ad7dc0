using Calrara.Fx.Models.Security;
using Calrara.Fx.Security;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// Represents service that resolve evaluator based on evaluator type string 
    /// which is retrived from the given roles definition.
    /// </summary>
    public interface IRoleEvaluatorResolver
    {
        /// <summary>
        /// Get evaluator with type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="evaluatorTypeFullName"></param>
        /// <returns></returns>
        T GetEvaluator<T>(string evaluatorTypeFullName) where T : class, IRoleEvaluator;

        /// <summary>
        /// Try get evaluator with type.
        /// returns null if evaluator is not configured for tenant.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="evaluatorTypeFullName"></param>
        /// <returns></returns>
        T TryGetEvaluator<T>(string evaluatorTypeFullName) where T : class, IRoleEvaluator;
    }
}
