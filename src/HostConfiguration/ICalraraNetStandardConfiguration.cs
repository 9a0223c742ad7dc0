using System;

namespace Calrara.Fx.HostConfiguration
{
    /// <summary>
    /// The framework's configuration of a host: its parts are added through the options
    /// providers and registered into the host's services by DoCalraraServiceConfigurations.
    /// </summary>
    public interface ICalraraNetStandardConfiguration : ICalraraFxEmptyOptionsProvider<ICalraraNetStandardConfiguration>, ICalraraFxOptionalOptionsProvider<ICalraraNetStandardConfiguration>
    {
        /// <summary>
        /// Runs the action the first time it is given in a configuration of services, and never
        /// again in that configuration.
        /// </summary>
        void RunOneTimeOnly(Action action);

        /// <summary>
        /// Registers a singleton that IStartupSingletons builds at startup.
        /// </summary>
        ISingletonAdder<ICalraraNetStandardConfiguration> AddStartupSingleton();
    }

    /// <summary>
    /// The parts a host must give when it adds the framework.
    /// </summary>
    public interface ICalraraFxRequiredImplementations : ICalraraFxRequiredImplementationsBase<ICalraraFxRequiredImplementations>
    {
    }
}
