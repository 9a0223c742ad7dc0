using System;
using Microsoft.Extensions.DependencyInjection;

namespace Calrara.Fx.HostConfiguration
{
    /// <summary>
    /// A part of the host configuration. Its registrations are queued on the configuration; an
    /// overridable slot is registered only by the first part of the code that claims its key.
    /// </summary>
    internal abstract class CalraraHostConfigurationBase : IICalraraConfiguredImplementations
    {
        protected CalraraHostConfigurationBase(ICalraraNetStandardConfiguration config)
        {
            Config = config;
        }

        protected ICalraraNetStandardConfiguration Config { get; }

        private CalraraNetStandardConfiguration Configuration => (CalraraNetStandardConfiguration)Config;

        public void AddService(Action<IServiceCollection> configureOptions) => Configuration.AddRegistration(configureOptions);

        protected void AddImplementationsInternal(Action<IServiceCollection> addImplementations) => Configuration.AddRegistration(addImplementations);

        protected void AddScopedOnce<TService>(string key, Func<IServiceProvider, TService> implementationFactory) where TService : class
        {
            if (Configuration.ClaimSlot(key))
                AddService(services => services.AddScoped(implementationFactory));
        }

        protected void AddScopedOnce<TService, TImplementation>(string key) where TService : class where TImplementation : class, TService
        {
            if (Configuration.ClaimSlot(key))
                AddService(services => services.AddScoped<TService, TImplementation>());
        }
    }
}
