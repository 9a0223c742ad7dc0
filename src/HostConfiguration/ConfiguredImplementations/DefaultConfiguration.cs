/*
 * Builds the framework's core registrations: the host's required extensions and services, an
 * optional context, logging, and options with CalraraAppSettings bound from the built
 * configuration. It also adds two named HttpClients with factory delegates over them, the
 * preconfigured platform clients, the scoped context resolution and the startup singleton runner.
 * As in the other parts, the host's callbacks run inside the queued action before the defaults. A
 * context given by the host therefore reaches the context slot ahead of the default
 * CalraraContext.
 */
using System;
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;
using Calrara.Core.Http.Preconfigured.HttpClients;
using Calrara.Fx.Contexts;
using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.Http.Internal;
using Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;
using Calrara.Fx.Http.Preconfigured.HttpClients.Generic;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations.Async;
using Calrara.Fx.Models.AppSettings;
using Calrara.Fx.Tenant;

namespace Calrara.Fx.HostConfiguration.ConfiguredImplementations
{
    /// <summary>
    /// Registers the host's extensions and services, the context, settings, logging and the HTTP
    /// clients of the platform services.
    /// </summary>
    internal class DefaultConfiguration : CalraraHostConfigurationBase, IFxDefaultRequiredImplementations, IFxDefaultOptionalImplementations
    {
        public DefaultConfiguration(ICalraraNetStandardConfiguration config) : base(config)
        {
        }

        private class ImplementationKeys
        {
            public const string CalraraContext = "3d0c6a4e-8f1b-4a57-9b7e-5f2c9d14a6b1";
        }

        /// <summary>
        /// The host's implementations are registered first, so its context wins over the default.
        /// </summary>
        public void AddImplementations(Action<IFxDefaultRequiredImplementations> requiredImplementations, Action<IFxDefaultOptionalImplementations> optionalImplementations = null)
        {
            AddImplementationsInternal(services =>
            {
                Config.RunOneTimeOnly(() =>
                {
                    requiredImplementations(this);
                    optionalImplementations?.Invoke(this);

                    services.AddLogging();
                    services.AddOptions();
                    // InitializeBuiltConfiguration must have run before InitializeServices;
                    // otherwise Configuration is null here and this line throws. The cast ties
                    // this part to the concrete configuration class.
                    services.Configure<CalraraAppSettings>(((CalraraNetStandardConfiguration)Config).Configuration.GetSection(nameof(CalraraAppSettings)));

                    // A hand-set Cookie header is only sent when the handler keeps no cookies itself.
                    services.AddHttpClient("DefaultHttpClient").ConfigurePrimaryHttpMessageHandler(() => new SocketsHttpHandler { UseCookies = false });
                    // Builds a client for a platform service. The named client comes from
                    // logicalConnectionName. The base address is the service's Url with trailing
                    // slashes cut and one added, so '.../api', '.../api/' and '.../api//' all
                    // become '.../api/'. Relative request paths then resolve under that address
                    // instead of replacing its last segment.
                    services.AddSingleton<HttpClientFactoryForCalraraServiceFunc>(sp => (calraraServiceId, configureNewClient, logicalConnectionName) =>
                    {
                        var client = sp.GetRequiredService<IHttpClientFactory>().CreateClient(logicalConnectionName);
                        client.BaseAddress = new Uri(sp.GetRequiredService<ICalraraServices>().GetById(calraraServiceId).Url.TrimEnd('/') + "/");
                        configureNewClient?.Invoke(client);
                        return client;
                    });
                    // This client gets no handler configuration here, unlike DefaultHttpClient
                    // above.
                    services.AddHttpClient("ExternalResourcesHttpClient");
                    // Unlike the platform delegate, this one sets no base address, so
                    // configureNewClient must set one or callers must send absolute URIs.
                    services.AddSingleton<HttpClientFactoryForGenricServiceFunc>(sp => (uniqueName, configureNewClient, logicalConnectionName) =>
                    {
                        var client = sp.GetRequiredService<IHttpClientFactory>().CreateClient(logicalConnectionName);
                        configureNewClient?.Invoke(client);
                        return client;
                    });
                    services.AddHttpClientConfiguration<CalraraCurrentServiceCredentials>();
                    services.AddHttpClientConfiguration<IncludeUserCredentials>();
                    services.AddAsConfiguredHttpClient<CalraraServiceApi>();
                    services.AddAsConfiguredHttpClient<CalraraCloudServiceApi>();
                    services.AddAsConfiguredHttpClient<CalraraCloudTranslator>();
                    services.AddAsyncHttpClientConfiguration<Office365GraphAppOnlyAuth>();
                    services.AddAsyncHttpClientConfiguration<Office365GraphCurrentUserAuth>();
                    services.AddAsConfiguredHttpClient<Office365GraphServiceApi>();

                    services.AddScoped<IDynamicScopedContextProvider, DynamicScopedContextProvider>();
                    services.AddScoped<IScopedContextResolver, ScopedContextResolver>();
                    services.AddCalraraParamScopedContext<ICalraraScopedContext, CalraraScopedContext>();
                    // This shares ImplementationKeys.CalraraContext with AddCalraraContext, and
                    // the host callbacks above have already run by this point.
                    AddScopedOnce<ICalraraContext, CalraraContext>(ImplementationKeys.CalraraContext);

                    // The instance is built now and holds the configuration's own list, not a
                    // copy. Types added later in this same configuration still appear, but the new
                    // list that InitializeServices starts afterwards is never seen.
                    services.AddSingleton<IStartupSingletons>(new StartupSingletons(((CalraraNetStandardConfiguration)Config).StartupSingletonTypes));
                });
            });
        }

        /// <summary>
        /// This is not slot-keyed: each call adds another singleton registration for
        /// ICalraraExtensions, and the provider resolves the last one. The same holds for the
        /// services overloads below.
        /// </summary>
        public IFxDefaultRequiredImplementations AddCalraraExtensionsImplementation(Func<IServiceProvider, ICalraraExtensions> implementationFactory)
        {
            AddService(services => services.AddSingleton(implementationFactory));
            return this;
        }

        public IFxDefaultRequiredImplementations AddCalraraExtensionsImplementation<T>() where T : class, ICalraraExtensions
        {
            AddService(services => services.AddSingleton<ICalraraExtensions, T>());
            return this;
        }

        public IFxDefaultRequiredImplementations AddCalraraServicesImplementation(Func<IServiceProvider, ICalraraServices> implementationFactory)
        {
            AddService(services => services.AddSingleton(implementationFactory));
            return this;
        }

        public IFxDefaultRequiredImplementations AddCalraraServicesImplementation<T>() where T : class, ICalraraServices
        {
            AddService(services => services.AddSingleton<ICalraraServices, T>());
            return this;
        }

        public IFxDefaultOptionalImplementations AddCalraraContext(Func<IServiceProvider, ICalraraContext> implementationFactory)
        {
            AddScopedOnce(ImplementationKeys.CalraraContext, implementationFactory);
            return this;
        }

        public IFxDefaultOptionalImplementations AddCalraraContext<T>() where T : class, ICalraraContext
        {
            AddScopedOnce<ICalraraContext, T>(ImplementationKeys.CalraraContext);
            return this;
        }
    }
}
