using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.Models.Manifests.ServerSide;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// A base class for <see cref="IRoleResourceEvaluator"/> and <see cref="IRoleResourceEvaluator"/> type evaluators
    /// </summary>
    public abstract class BaseResourceEvaluator : IRoleResourceEvaluator
    {
        protected IScopedContextResolver ScopedContextResolver { get; }

        /// <summary>
        /// Constructs an instance
        /// </summary>
        /// <param name="scopedContextResolver">Instance of <see cref="IScopedContextResolver"/></param>
        public BaseResourceEvaluator(IScopedContextResolver scopedContextResolver)
        {
            ScopedContextResolver = scopedContextResolver;
        }

        /// <summary>
        /// Gets the role resource
        /// </summary>
        /// <returns></returns>
        public abstract ValueTask<string> GetRoleResourceAsync();
        /// <summary>
        /// Gets info about param used in the evaluator
        /// </summary>
        /// <returns></returns>
        protected abstract Dictionary<string, ServiceParamTypes> GetParamInfo();
        /// <summary>
        /// Used by derived classes to get the role resource by a provided context.
        /// <para>A perfomance improved version of <see cref="GetRoleResourceAsync(Dictionary{string, string})"/></para>
        /// </summary>
        /// <param name="context">A context info that can be resolved to the role resource</param>
        /// <returns></returns>
        protected abstract ValueTask<string> GetRoleResourceWithContextAsync(Dictionary<string, string> context);

        /// <summary>
        /// Gets the current connected App Instance identifier if the role resource is altering some AppService
        /// </summary>
        /// <returns></returns>
        public abstract ValueTask<Guid?> GetConnectedAppInstanceIdAsync();
        /// <summary>
        /// Used by derived classes to get the connected App Instance identifier  by a provided context.
        /// <para>A perfomance improved version of <see cref="GetConnectedAppInstanceIdAsync(Dictionary{string, string})"/></para>
        /// </summary>
        /// <param name="context">A context info that can be used to resolve the connected App Instance Id</param>
        /// <returns></returns>
        protected abstract ValueTask<Guid?> GetConnectedAppInstanceIdWithContextAsync(Dictionary<string, string> context);



        /// <summary>
        /// Implementation of <see cref="GetRoleResourceAsync(Dictionary{string, string})"/>
        /// </summary>
        /// <param name="context">A context info that can be resolved to the role resource</param>
        /// <returns></returns>
        public async ValueTask<string> GetRoleResourceAsync(Dictionary<string, string> context)
        {
            var paramContext = GetParamContext(context);
            return await GetRoleResourceWithContextAsync(paramContext);
        }

        /// <summary>
        /// Implementation of <see cref="GetConnectedAppInstanceIdAsync(Dictionary{string, string})"/>
        /// </summary>
        /// <param name="context">A context info that can be used to resolve the connected App Instance Id</param>
        /// <returns></returns>
        public async ValueTask<Guid?> GetConnectedAppInstanceIdAsync(Dictionary<string, string> context)
        {
            var paramContext = GetParamContext(context);
            return await GetConnectedAppInstanceIdWithContextAsync(paramContext);
        }

        private Dictionary<string, string> GetParamContext(Dictionary<string, string> context)
        {
            // Keys are lower-cased so caller context and parameter names match regardless of
            // casing. Two caller keys differing only by case make ToDictionary throw.
            var paramContext = context.ToDictionary(c => c.Key.ToLower(), c => c.Value);
            // Parameter names from GetParamInfo are lower-cased the same way so the lookup below
            // compares like with like.
            var paramNames = GetParamInfo().Select(p => p.Key.ToLower()).ToList();

            var needToLoad = new List<string>();
            foreach(var name in paramNames)
            {
                // Values the caller supplied always win; only parameters absent from the context
                // are fetched from the scoped context.
                if(!paramContext.ContainsKey(name))
                {
                    needToLoad.Add(name);
                }
            }

            // The scoped resolver is only queried when something is missing, which keeps the
            // context overload cheaper than the parameterless one.
            if(needToLoad.Count > 0) 
            {
                var extraValues = ScopedContextResolver.GetParamValues(needToLoad.ToArray());
                foreach (var key in extraValues.Keys)
                {
                    // Add throws if the resolver returns a key already in the context, so returned
                    // keys must be ones that were requested, in lower case.
                    paramContext.Add(key, extraValues[key]);
                }
            }
            return paramContext;
        }
    }
}
