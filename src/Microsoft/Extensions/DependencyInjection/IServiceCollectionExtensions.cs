/*
 * Hands the service collection to the shared configuration instance so it can register its
 * services, then returns the same collection for chaining.
 */
using Calrara.Fx;
using Calrara.Fx.HostConfiguration;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class IServiceCollectionExtensions
    {
        public static IServiceCollection DoCalraraServiceConfigurations(this IServiceCollection serviceCollection)
        {
            (CalraraNetStandardConfiguration.Instance as CalraraNetStandardConfiguration).InitializeServices(serviceCollection);
            return serviceCollection;
        }
    }
}
