using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Calrara.Fx.HostConfiguration.ConfiguredImplementations;

namespace Calrara.Fx.HostConfiguration
{
    /// <summary>
    /// The one configuration of the host. Adding parts queues their registrations; overridable
    /// slots are claimed when they are added, so the first registration of a slot wins; the queue
    /// runs against the host's services in <see cref="InitializeServices"/>, which then starts a
    /// new configuration.
    /// </summary>
    public class CalraraNetStandardConfiguration : ICalraraNetStandardConfiguration, ISingletonAdder<ICalraraNetStandardConfiguration>
    {
        /// <summary>
        /// The host's configuration.
        /// </summary>
        public static ICalraraNetStandardConfiguration Instance { get; } = new CalraraNetStandardConfiguration();

        private List<Action<IServiceCollection>> registrations = new();
        private HashSet<MethodInfo> oneTimeActions = new();
        private HashSet<string> claimedSlots = new();
        private List<Type> startupSingletonTypes = new();
        private CalraraFxOptions options;

        private CalraraNetStandardConfiguration()
        {
            options = new CalraraFxOptions(this);
        }

        /// <summary>
        /// The built configuration, which settings are bound from.
        /// </summary>
        internal IConfiguration Configuration { get; private set; }

        /// <summary>
        /// The types IStartupSingletons builds.
        /// </summary>
        internal IReadOnlyList<Type> StartupSingletonTypes => startupSingletonTypes;

        /// <summary>
        /// Adds the framework's sources: an optional appsettings.json and the environment variables.
        /// </summary>
        internal void InitializeConfiguration(IConfigurationBuilder configurationBuilder)
        {
            configurationBuilder.AddJsonFile("appsettings.json", optional: true).AddEnvironmentVariables();
        }

        internal void InitializeBuiltConfiguration(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Runs every queued registration, including those queued while running, then starts a new
        /// configuration.
        /// </summary>
        internal void InitializeServices(IServiceCollection serviceCollection)
        {
            for (var i = 0; i < registrations.Count; i++)
                registrations[i](serviceCollection);

            registrations = new();
            oneTimeActions = new();
            claimedSlots = new();
            startupSingletonTypes = new();
            options = new CalraraFxOptions(this);
        }

        internal void AddRegistration(Action<IServiceCollection> registration) => registrations.Add(registration);

        /// <summary>
        /// True the first time a slot is claimed in this configuration.
        /// </summary>
        internal bool ClaimSlot(string key) => claimedSlots.Add(key);

        public void RunOneTimeOnly(Action action)
        {
            if (oneTimeActions.Add(action.Method))
                action();
        }

        public ISingletonAdder<ICalraraNetStandardConfiguration> AddStartupSingleton() => this;

        ICalraraNetStandardConfiguration ISingletonAdder<ICalraraNetStandardConfiguration>.For<TService>(Func<IServiceProvider, TService> implementationFactory)
        {
            startupSingletonTypes.Add(typeof(TService));
            AddRegistration(services => services.AddSingleton(implementationFactory));
            return this;
        }

        public ICalraraNetStandardConfiguration AddCalraraFx(Action<ICalraraFxRequiredImplementations> requiredImplementations, Action<ICalraraFxOptionalImplementations> optionalImplementations = null)
        {
            options.AddCalraraFx(requiredImplementations, optionalImplementations);
            return this;
        }

        public ICalraraNetStandardConfiguration AddCalraraFxWithEmptyOptions(Action<ICalraraFxEmptyConfigurationOptions> configureOptions)
        {
            configureOptions(options);
            return this;
        }

        public ICalraraNetStandardConfiguration ConfigureCalraraFx(Action<ICalraraFxOptionalImplementations> optionalImplementations)
        {
            optionalImplementations(options);
            return this;
        }
    }
}
