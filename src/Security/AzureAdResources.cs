using Microsoft.Extensions.DependencyInjection;
using Calrara.Fx.Security.AzureAdResourceProviders;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calrara.Fx.Security
{
    /// <summary>
    /// An implementation of <see cref="IAzureAdResources"/>
    /// </summary>
    internal class AzureAdResources : IAzureAdResources
    {
        IServiceProvider ServiceProvider { get; }
        /// <summary>
        /// Resolved from the service provider on every access, so each call sees the providers
        /// registered at that moment and nothing is cached between calls.
        /// </summary>
        IEnumerable<IAzureAdResourceProvider> ResourceProviders
        {
            get => ServiceProvider.GetServices<IAzureAdResourceProvider>();
        }
      
        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="serviceProvider">Instance of <see cref="IServiceProvider"/></param>
        public AzureAdResources(IServiceProvider serviceProvider)
        {
            ServiceProvider = serviceProvider;
        }

        /// <summary>
        /// Gets all registered primary resources
        /// </summary>
        /// <returns></returns>
        public string[] GetPrimaryResources()
        {
            // Resources from all providers are concatenated in provider order; duplicates across
            // providers are kept, and no providers yields an empty array.
            var resources = new List<string>();
            foreach (var provider in ResourceProviders)
            {
                resources.AddRange(provider.PrimaryResources);
            }
            return resources.ToArray();
        }

        /// <summary>
        /// Gets a registered primary resource by provider Id
        /// </summary>
        /// <param name="providerId">An Id of Azure AD Resource provider</param>
        /// <returns>an array of resources</returns>
        public string[] GetPrimaryResources(string providerId)
        {
            // Ids are compared with ordinal, case-sensitive equality, and only the first provider
            // with a matching Id is used.
            var provider = ResourceProviders.FirstOrDefault(x => x.Id == providerId);
            if(provider == null)
            {
                // An unknown or null provider Id gives an empty array rather than null, so callers
                // can enumerate the result directly.
                return new string[0];
            }
            return provider.PrimaryResources.ToArray();
        }
    }
}
