/*
 * Defines the fluent registration surface for the framework in a dependency injection host. An
 * entry provider takes either required and optional implementation callbacks or a single
 * empty-options callback. The empty-options builder adds feature groups one at a time, each
 * configured through its own ConfiguredImplementations interface. Builder methods return their
 * interface so calls chain. Implementation interfaces offer a factory overload that receives
 * IServiceProvider and a generic overload constrained to class and the service interface.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Calrara.Fx.Contexts;
using Calrara.Fx.EnterpriseGlossary;
using Calrara.Fx.Features;
using Calrara.Fx.Localization;
using Calrara.Fx.Messaging;
using Calrara.Fx.Queues;
using Calrara.Fx.Security;
using Calrara.Fx.Tenant;
using Calrara.Fx.Users;
using System;
using System.Net.Http;
using Calrara.Fx.DataMigrationsHistory;
using Calrara.Fx.EnterpriseProperties;
using Calrara.Fx.EnterprisePropertyCategories;
using Calrara.Fx.EnterprisePropertySets;
using Calrara.Fx.Emails;

namespace Calrara.Fx.HostConfiguration
{

    /// <summary>
    /// TReturn is the type the entry methods hand back, chosen by whoever implements the provider.
    /// </summary>
    public interface ICalraraFxEmptyOptionsProvider<TReturn>
    {
        /// <summary>
        /// Takes the required implementations callback first; the optional callback defaults to
        /// null and may be omitted.
        /// </summary>
        public TReturn AddCalraraFx(
            Action<ICalraraFxRequiredImplementations> requiredImplementations,
            Action<ICalraraFxOptionalImplementations> optionalImplementations = null);

        /// <summary>
        /// Alternative entry that starts from empty configuration, letting the callback add each
        /// feature group explicitly through ICalraraFxEmptyConfigurationOptions.
        /// </summary>
        public TReturn AddCalraraFxWithEmptyOptions(
            Action<ICalraraFxEmptyConfigurationOptions> configureOptions);
    }

    /// <summary>
    /// Provider for adjusting only optional implementations, through the same
    /// ICalraraFxOptionalImplementations callback that AddCalraraFx accepts.
    /// </summary>
    public interface ICalraraFxOptionalOptionsProvider<TReturn>
    {
        public TReturn ConfigureCalraraFx(
            Action<ICalraraFxOptionalImplementations> optionalImplementations);
    }



    /// <summary>
    /// Self-referencing constraint: TReturn must implement this interface, so the three group
    /// methods return the concrete builder and later calls keep its full surface.
    /// ICalraraFxEmptyConfigurationOptions is one such builder, passing itself as TReturn.
    /// </summary>
    public interface ICalraraFxRequiredImplementationsBase<TReturn> where TReturn : ICalraraFxRequiredImplementationsBase<TReturn>
    {
        /// <summary>
        /// Each of the three group methods pairs a required callback with an optional one that
        /// defaults to null.
        /// </summary>
        TReturn AddFxDefault(
            Action<ConfiguredImplementations.IFxDefaultRequiredImplementations> requiredImplementations,
            Action<ConfiguredImplementations.IFxDefaultOptionalImplementations> optionalImplemnetations = null);


        TReturn AddFxAuthentication(
            Action<ConfiguredImplementations.IFxAuthenticationRequiredImplementations> requiredImplementations,
            Action<ConfiguredImplementations.IFxAuthenticationOptionalImplementations> optionalImplementations = null);

        TReturn AddFxServiceBus(
            Action<ConfiguredImplementations.IFxServiceBusRequiredImplementations> requiredImplementations,
            Action<ConfiguredImplementations.IFxServiceBusOptionalImplementations> optionalImplementations = null);

    }

    /// <summary>
    /// Configuration chain for optional parts only. Each Configure method returns this same
    /// interface, so authorization, localization and cache settings can be chained.
    /// </summary>
    public interface ICalraraFxOptionalImplementations
    {
        ICalraraFxOptionalImplementations ConfigureFxAuthorization(
            Action<ConfiguredImplementations.IFxAuthorizationOptionalImplementations> optionalImplementations);

        ICalraraFxOptionalImplementations ConfigureFxLocalization(Action<ConfiguredImplementations.IFxLocalizationOptionalImplementations> optionalImplementations);

        /// <summary>
        /// Cache configuration receives an options object with boolean flags instead of
        /// implementation registrations.
        /// </summary>
        public ICalraraFxOptionalImplementations ConfigureFxCaches(
            Action<ConfiguredImplementations.IFxCacheOptionalOptions> optionalImplementations);
    }

    /// <summary>
    /// Builder for the empty-options path. It inherits the default, authentication and service bus
    /// groups with itself as TReturn, and adds authorization, localization, business services and
    /// caches, whose callbacks default to null.
    /// </summary>
    public interface ICalraraFxEmptyConfigurationOptions : ICalraraFxRequiredImplementationsBase<ICalraraFxEmptyConfigurationOptions>
    {

        public ICalraraFxEmptyConfigurationOptions AddFxAuthorization(
            Action<ConfiguredImplementations.IFxAuthorizationOptionalImplementations> optionalImplementations = null);

        ICalraraFxEmptyConfigurationOptions AddFxLocalization(Action<ConfiguredImplementations.IFxLocalizationOptionalImplementations> optionalImplementations = null);


        /// <summary>
        /// The only group method without a callback, so business services take no configuration
        /// here.
        /// </summary>
        public ICalraraFxEmptyConfigurationOptions AddFxBusinessServices();

        public ICalraraFxEmptyConfigurationOptions AddFxCaches(
            Action<ConfiguredImplementations.IFxCacheOptionalOptions> optionalImplementations = null);

    }

    /// <summary>
    /// Base for every implementation builder except the cache options. AddService gives a callback
    /// the IServiceCollection for registrations beyond the typed methods.
    /// </summary>
    public interface IICalraraConfiguredImplementations
    {
        public void AddService(Action<IServiceCollection> configureOptions);
    }

    /// <summary>
    /// For returns T, which must be an ICalraraNetStandardConfiguration, so a singleton
    /// registration chains back onto that configuration. TService must be a reference type.
    /// </summary>
    public interface ISingletonAdder<T> where T : ICalraraNetStandardConfiguration
    {
        public T For<TService>(
            Func<IServiceProvider, TService> implementationFactory) where TService : class;
    }
}

namespace Calrara.Fx.HostConfiguration.ConfiguredImplementations
{
    /// <summary>
    /// Both Calrara extensions and Calrara services must be supplied, by factory or by type.
    /// </summary>
    public interface IFxDefaultRequiredImplementations : IICalraraConfiguredImplementations
    {

        /// <summary>
        /// The factory receives the IServiceProvider to build the instance, while the generic
        /// overload names a class that implements the interface.
        /// </summary>
        public IFxDefaultRequiredImplementations AddCalraraExtensionsImplementation(Func<IServiceProvider, ICalraraExtensions> implementationFactory);

        public IFxDefaultRequiredImplementations AddCalraraExtensionsImplementation<T>() where T : class, ICalraraExtensions;

        public IFxDefaultRequiredImplementations AddCalraraServicesImplementation(Func<IServiceProvider, ICalraraServices> implementationFactory);

        public IFxDefaultRequiredImplementations AddCalraraServicesImplementation<T>() where T : class, ICalraraServices;
    }

    /// <summary>
    /// The default group's optional part covers only the context implementation.
    /// </summary>
    public interface IFxDefaultOptionalImplementations : IICalraraConfiguredImplementations
    {
        public IFxDefaultOptionalImplementations AddCalraraContext(Func<IServiceProvider, ICalraraContext> implementationFactory);

        public IFxDefaultOptionalImplementations AddCalraraContext<T>() where T: class, ICalraraContext;

    }

    /// <summary>
    /// Authentication requires a user token provider, while the auth service sits in the optional
    /// part.
    /// </summary>
    public interface IFxAuthenticationRequiredImplementations : IICalraraConfiguredImplementations
    {
        public IFxAuthenticationRequiredImplementations AddUserTokenProvider(Func<IServiceProvider, ICalraraUserTokenProvider> implementationFactory);

        public IFxAuthenticationRequiredImplementations AddUserTokenProvider<T>() where T : class, ICalraraUserTokenProvider;
    }

    public interface IFxAuthenticationOptionalImplementations : IICalraraConfiguredImplementations
    {
        public IFxAuthenticationOptionalImplementations AddAuthService(Func<IServiceProvider, IAuthService> implementationFactory);

        public IFxAuthenticationOptionalImplementations AddAuthService<T>() where T : class, IAuthService;

    }

    /// <summary>
    /// Authorization has only optional parts: a permission store helper, a permission store change
    /// helper, a permission resource store helper and a role resource resolver, each supplied by
    /// factory or by type.
    /// </summary>
    public interface IFxAuthorizationOptionalImplementations : IICalraraConfiguredImplementations
    {
        public IFxAuthorizationOptionalImplementations AddPermissionStoreHelper(Func<IServiceProvider, IPermissionStoreHelper> implementationFactory);

        public IFxAuthorizationOptionalImplementations AddPermissionStoreHelper<T>() where T : class, IPermissionStoreHelper;

        public IFxAuthorizationOptionalImplementations AddPermissionStoreChangeHelper(Func<IServiceProvider, IPermissionStoreChangedHelper> implementationFactory);

        public IFxAuthorizationOptionalImplementations AddPermissionStoreChangeHelper<T>() where T : class, IPermissionStoreChangedHelper;

        public IFxAuthorizationOptionalImplementations AddPermissionResourceStoreHelper(Func<IServiceProvider, IPermissionResourceStoreHelper> implementationFactory);

        public IFxAuthorizationOptionalImplementations AddPermissionResourceStoreHelper<T>() where T : class, IPermissionResourceStoreHelper;

        public IFxAuthorizationOptionalImplementations AddRoleResourceResolver(Func<IServiceProvider, IRoleResourceResolver> implementationFactory);

        public IFxAuthorizationOptionalImplementations AddRoleResourceResolver<T>() where T : class, IRoleResourceResolver;
    }

    public interface IFxLocalizationOptionalImplementations : IICalraraConfiguredImplementations
    {

        public IFxLocalizationOptionalImplementations AddLocalizationProvider(Func<IServiceProvider, ILocalizationProvider> implementationFactory);

        public IFxLocalizationOptionalImplementations AddLocalizationProvider<T>() where T : class, ILocalizationProvider;
    }

    /// <summary>
    /// Two independent flags select cache behaviour; the interface sets no rule for combining them.
    /// </summary>
    public interface IFxCacheOptionalOptions
    {
        public bool UseSynchronizedMemoryCache { get; set; }
        public bool UseCalraraTargetedSynchronizedMemoryCache { get; set; }
    }



    /// <summary>
    /// The service bus requires a message bus, a message bus factory and a queue bus, each supplied
    /// by factory or by type; a queue service is optional.
    /// </summary>
    public interface IFxServiceBusRequiredImplementations : IICalraraConfiguredImplementations
    {
        public IFxServiceBusRequiredImplementations AddMessageBus(Func<IServiceProvider, IMessageBus> implementationFactory);
        public IFxServiceBusRequiredImplementations AddMessageBus<T>() where T : class, IMessageBus;

        public IFxServiceBusRequiredImplementations AddMessageBusFactory(Func<IServiceProvider, IMessageBusFactory> implementationFactory);
        public IFxServiceBusRequiredImplementations AddMessageBusFactory<T>() where T : class, IMessageBusFactory;

        public IFxServiceBusRequiredImplementations AddQueueBus(Func<IServiceProvider, IQueueBus> implementationFactory);

        public IFxServiceBusRequiredImplementations AddQueueBus<T>() where T : class, IQueueBus;
    }

    public interface IFxServiceBusOptionalImplementations : IICalraraConfiguredImplementations
    {
        public IFxServiceBusOptionalImplementations AddQueueService(Func<IServiceProvider, IQueueService> implementationFactory);
        public IFxServiceBusOptionalImplementations AddQueueService<T>() where T : class, IQueueService;
    }
}
