/*
 * Resolves the startup singleton types in list order and awaits each one that is a startup
 * operation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace Calrara.Fx.HostConfiguration
{
    /// <summary>
    /// Builds every startup singleton and runs those that are startup operations.
    /// </summary>
    internal class StartupSingletons : IStartupSingletons
    {
        private readonly IReadOnlyList<Type> singletonTypes;

        public StartupSingletons(IReadOnlyList<Type> singletonTypes)
        {
            this.singletonTypes = singletonTypes;
        }

        public async ValueTask InstantiateAllAsync(IServiceProvider serviceProvider)
        {
            foreach (var singletonType in singletonTypes)
            {
                // GetRequiredService throws for an unregistered type. Operations run one at a
                // time, so a failure stops the rest.
                if (serviceProvider.GetRequiredService(singletonType) is IStartupOperation startupOperation)
                    await startupOperation.RunAsStartupAsync();
            }
        }
    }
}
