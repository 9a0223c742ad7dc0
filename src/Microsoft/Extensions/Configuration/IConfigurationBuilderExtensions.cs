using Calrara.Fx;
using Calrara.Fx.HostConfiguration;

namespace Microsoft.Extensions.Configuration
{
    public static class IConfigurationBuilderExtensions
    {
        /// <summary>
        /// Hands the builder to the shared configuration instance so it can add its sources; call
        /// this before DoCalraraFinalBuildOfConfigurations.
        /// </summary>
        public static IConfigurationBuilder DoCalraraConfigurations(this IConfigurationBuilder configurationBuilder)
        {
            (CalraraNetStandardConfiguration.Instance as CalraraNetStandardConfiguration).InitializeConfiguration(configurationBuilder);
            return configurationBuilder;
        }

        /// <summary>
        /// Builds the configuration once and passes the result to the shared instance; the builder
        /// itself is returned unchanged for further chaining.
        /// </summary>
        public static IConfigurationBuilder DoCalraraFinalBuildOfConfigurations(this IConfigurationBuilder configurationBuilder)
        {
            (CalraraNetStandardConfiguration.Instance as CalraraNetStandardConfiguration).InitializeBuiltConfiguration(configurationBuilder.Build());
            return configurationBuilder;
        }
    }
}
