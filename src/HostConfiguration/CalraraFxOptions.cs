/*
 * Drives framework setup for one configuration. Each part (default, authentication, service bus,
 * authorization, localization, business services, caches) gets its own configuration object built
 * on the shared config, and every method forwards to one of them and returns this for chaining.
 * AddCalraraFx is the entry point: it hands this object to the host's required callback, then to
 * the optional callback, and only then adds authorization, localization, business services and
 * caches with no host arguments. The Configure methods run inside the optional callback, so
 * whatever they set or register on a part comes before that part's later Add call.
 */
using System;
using Calrara.Fx.HostConfiguration.ConfiguredImplementations;

namespace Calrara.Fx.HostConfiguration
{
    /// <summary>
    /// Adds the framework's parts to a configuration. Optional implementations given through the
    /// Configure methods are registered at once, so they win over the defaults the parts register
    /// later.
    /// </summary>
    internal class CalraraFxOptions : ICalraraFxRequiredImplementations, ICalraraFxEmptyConfigurationOptions, ICalraraFxOptionalImplementations
    {
        /// <summary>
        /// One object per part, kept for the life of the options, so a Configure call and the later
        /// Add call on the same part reach the same instance.
        /// </summary>
        private readonly DefaultConfiguration defaultConfiguration;
        private readonly AuthenticationConfiguration authenticationConfiguration;
        private readonly ServiceBusConfiguration serviceBusConfiguration;
        private readonly AuthorizationConfiguration authorizationConfiguration;
        private readonly LocalizationConfiguration localizationConfiguration;
        private readonly BusinessServicesConfiguration businessServicesConfiguration;
        private readonly CachesConfiguration cachesConfiguration;

        /// <summary>
        /// Every part is built on the same config object.
        /// </summary>
        public CalraraFxOptions(ICalraraNetStandardConfiguration config)
        {
            defaultConfiguration = new DefaultConfiguration(config);
            authenticationConfiguration = new AuthenticationConfiguration(config);
            serviceBusConfiguration = new ServiceBusConfiguration(config);
            authorizationConfiguration = new AuthorizationConfiguration(config);
            localizationConfiguration = new LocalizationConfiguration(config);
            businessServicesConfiguration = new BusinessServicesConfiguration(config);
            cachesConfiguration = new CachesConfiguration(config);
        }

        /// <summary>
        /// The required parts, the host's optional implementations, then every other part with
        /// its defaults.
        /// </summary>
        public void AddCalraraFx(Action<ICalraraFxRequiredImplementations> requiredImplementations, Action<ICalraraFxOptionalImplementations> optionalImplementations)
        {
            // Invoked without a null check, so the required callback must be given; nothing below
            // adds the default, authentication or service bus parts, so they are added only
            // through calls made from here.
            requiredImplementations(this);
            // The optional callback may be null; it runs before the Add calls below so the host's
            // choices are in place first.
            optionalImplementations?.Invoke(this);
            // These pass null, so host settings for these four parts come only from Configure
            // methods run in the optional callback above.
            AddFxAuthorization();
            AddFxLocalization();
            AddFxBusinessServices();
            AddFxCaches();
        }

        /// <summary>
        /// Each of these parts has two explicit implementations that differ only in return type, so
        /// a chain started on the required or the empty-configuration interface keeps that
        /// interface.
        /// </summary>
        ICalraraFxRequiredImplementations ICalraraFxRequiredImplementationsBase<ICalraraFxRequiredImplementations>.AddFxDefault(Action<IFxDefaultRequiredImplementations> requiredImplementations, Action<IFxDefaultOptionalImplementations> optionalImplemnetations)
        {
            defaultConfiguration.AddImplementations(requiredImplementations, optionalImplemnetations);
            return this;
        }

        ICalraraFxEmptyConfigurationOptions ICalraraFxRequiredImplementationsBase<ICalraraFxEmptyConfigurationOptions>.AddFxDefault(Action<IFxDefaultRequiredImplementations> requiredImplementations, Action<IFxDefaultOptionalImplementations> optionalImplemnetations)
        {
            defaultConfiguration.AddImplementations(requiredImplementations, optionalImplemnetations);
            return this;
        }

        /// <summary>
        /// Same pair pattern as AddFxDefault, forwarding to the authentication part.
        /// </summary>
        ICalraraFxRequiredImplementations ICalraraFxRequiredImplementationsBase<ICalraraFxRequiredImplementations>.AddFxAuthentication(Action<IFxAuthenticationRequiredImplementations> requiredImplementations, Action<IFxAuthenticationOptionalImplementations> optionalImplementations)
        {
            authenticationConfiguration.AddImplementations(requiredImplementations, optionalImplementations);
            return this;
        }

        ICalraraFxEmptyConfigurationOptions ICalraraFxRequiredImplementationsBase<ICalraraFxEmptyConfigurationOptions>.AddFxAuthentication(Action<IFxAuthenticationRequiredImplementations> requiredImplementations, Action<IFxAuthenticationOptionalImplementations> optionalImplementations)
        {
            authenticationConfiguration.AddImplementations(requiredImplementations, optionalImplementations);
            return this;
        }

        /// <summary>
        /// Same pair pattern again, for the service bus part.
        /// </summary>
        ICalraraFxRequiredImplementations ICalraraFxRequiredImplementationsBase<ICalraraFxRequiredImplementations>.AddFxServiceBus(Action<IFxServiceBusRequiredImplementations> requiredImplementations, Action<IFxServiceBusOptionalImplementations> optionalImplementations)
        {
            serviceBusConfiguration.AddImplementations(requiredImplementations, optionalImplementations);
            return this;
        }

        ICalraraFxEmptyConfigurationOptions ICalraraFxRequiredImplementationsBase<ICalraraFxEmptyConfigurationOptions>.AddFxServiceBus(Action<IFxServiceBusRequiredImplementations> requiredImplementations, Action<IFxServiceBusOptionalImplementations> optionalImplementations)
        {
            serviceBusConfiguration.AddImplementations(requiredImplementations, optionalImplementations);
            return this;
        }

        /// <summary>
        /// A null callback is passed straight on to the localization part; AddCalraraFx calls this
        /// with null.
        /// </summary>
        public ICalraraFxEmptyConfigurationOptions AddFxLocalization(Action<IFxLocalizationOptionalImplementations> optionalImplementations = null)
        {
            localizationConfiguration.AddImplementations(optionalImplementations);
            return this;
        }

        /// <summary>
        /// Takes no host input at all; AddCalraraFx calls it after the optional callback.
        /// </summary>
        public ICalraraFxEmptyConfigurationOptions AddFxBusinessServices()
        {
            businessServicesConfiguration.AddImplementations();
            return this;
        }

        /// <summary>
        /// A null callback is passed straight on; AddCalraraFx calls this with null after
        /// ConfigureFxCaches has had its turn.
        /// </summary>
        public ICalraraFxEmptyConfigurationOptions AddFxCaches(Action<IFxCacheOptionalOptions> optionalImplementations = null)
        {
            cachesConfiguration.AddImplementations(optionalImplementations);
            return this;
        }

        /// <summary>
        /// Runs the callback at once on the caches part itself instead of going through
        /// AddImplementations; a null callback throws NullReferenceException here.
        /// </summary>
        public ICalraraFxOptionalImplementations ConfigureFxCaches(Action<IFxCacheOptionalOptions> optionalImplementations)
        {
            optionalImplementations(cachesConfiguration);
            return this;
        }

        /// <summary>
        /// The authorization services, with the default helpers of the slots the host leaves.
        /// </summary>
        public ICalraraFxEmptyConfigurationOptions AddFxAuthorization(Action<IFxAuthorizationOptionalImplementations> optionalImplementations = null)
        {
            authorizationConfiguration.AddImplementations(optionalImplementations);
            return this;
        }

        /// <summary>
        /// The host's helpers are registered when the services are configured, before the defaults
        /// of their slots.
        /// </summary>
        public ICalraraFxOptionalImplementations ConfigureFxAuthorization(Action<IFxAuthorizationOptionalImplementations> optionalImplementations)
        {
            // Same call as AddFxAuthorization, so inside AddCalraraFx the authorization part's
            // AddImplementations runs twice: here with the host's callback, later with null.
            authorizationConfiguration.AddImplementations(optionalImplementations);
            return this;
        }

        /// <summary>
        /// Like ConfigureFxCaches, the callback acts on the localization object that
        /// AddFxLocalization later hands to AddImplementations; a null callback throws
        /// NullReferenceException.
        /// </summary>
        public ICalraraFxOptionalImplementations ConfigureFxLocalization(Action<IFxLocalizationOptionalImplementations> optionalImplementations)
        {
            optionalImplementations(localizationConfiguration);
            return this;
        }
    }
}
