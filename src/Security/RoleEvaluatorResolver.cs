using Calrara.Fx.Caching;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Utilities;

namespace Calrara.Fx.Security;

internal class RoleEvaluatorResolver : IRoleEvaluatorResolver
{
    private IDictionary<string, Type>? _evaluatorTypeDictionary = null;
    private IServiceProvider ServiceProvider { get; }
    private ICalraraCacheWithKeyHelper<ICalraraMemoryCache> CacheHelper { get; }
    public RoleEvaluatorResolver(IServiceProvider serviceProvider, ICalraraMemoryCache cache)
    {
        ServiceProvider = serviceProvider;
        // The '_' separator is used when building cache keys for this resolver.
        CacheHelper = cache.AddKeyHelper(this, '_');
    }
    /// <summary>
    /// this property return evaluator type dictionary
    /// </summary>
    public IDictionary<string, Type> EvaluatorTypeDictionary
    {
        get
        {
            // Loading is lazy and has no lock. Two threads may both build the dictionary, which is
            // harmless because the result comes from the shared cache.
            if (_evaluatorTypeDictionary is null)
            {
                _evaluatorTypeDictionary = GetEvaluatorTypeDictionary();
            }
            return _evaluatorTypeDictionary;
        }
    }
    /// <summary>
    /// this method get evaluator or throw if it is not found
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="evaluatorTypeFullName"></param>
    /// <returns></returns>
    public T GetEvaluator<T>(string evaluatorTypeFullName) where T : class, IRoleEvaluator
    {
        var evaluator = TryGetEvaluator<T>(evaluatorTypeFullName);
        evaluator.IsNullThrow(new Exception($"Evaluator Type {evaluatorTypeFullName} not found"));
        return evaluator;
    }
    /// <summary>
    /// this method try to get evaluator
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="evaluatorTypeFullName"></param>
    /// <returns></returns>
    public T TryGetEvaluator<T>(string evaluatorTypeFullName) where T : class, IRoleEvaluator
    {
        // A null or unknown name returns null instead of throwing; GetEvaluator turns that null
        // into an exception.
        if (evaluatorTypeFullName.IsNull() || EvaluatorTypeDictionary is null || !EvaluatorTypeDictionary.ContainsKey(evaluatorTypeFullName))
        {
            return null;
        }
        var evaluatorType = EvaluatorTypeDictionary[evaluatorTypeFullName];
        return CreateRoleEvaluator<T>(evaluatorType);
    }
    /// <summary>
    /// this method return a dictionary of evaluator type
    /// </summary>
    /// <returns></returns>
    private IDictionary<string, Type> GetEvaluatorTypeDictionary()
    {
        var evaluatorTypeCacheKey = CacheHelper.CreateKey(Keys.EvaluatorTypes);
        // The type scan runs once per cache entry lifetime, not once per resolver instance.
        return CacheHelper.Instance.GetOrSet(evaluatorTypeCacheKey, (ICalraraCacheEntry cacheEntry) =>
        {
            var permissionEvaluatorType = typeof(IRolePermissionEvaluator);
            var resourceEvaluatorType = typeof(IRoleResourceEvaluator);
            // Types are keyed by full name. Two loaded types with the same full name make
            // ToDictionary throw, and a type without a full name gives a null key, which also
            // throws. Interfaces and abstract types that match are included as well.
            return AppDomainUtils.AllTypes.Where(p => permissionEvaluatorType.IsAssignableFrom(p) || resourceEvaluatorType.IsAssignableFrom(p)).ToDictionary(p => p.FullName);
        });
    }
    /// <summary>
    /// create role evaluator
    /// </summary>
    /// <param name="evaluatorType"></param>
    /// <returns></returns>
    private T? CreateRoleEvaluator<T>(Type evaluatorType) where T : class, IRoleEvaluator
    {
        // The evaluator must be registered with the service provider. If it is not registered, or
        // is not a T, the result is null.
        return ServiceProvider.GetService(evaluatorType) as T;
    }
    /// <summary>
    /// Class RoleEvaluatorResolver.Keys
    /// </summary>
    private static class Keys
    {
        public static readonly string EvaluatorTypes = "EvaluatorTypes";
    }
}
