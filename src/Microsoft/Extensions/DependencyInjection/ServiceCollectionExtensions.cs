using System;
using System.Linq;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Calrara.Fx.Caching;
using Calrara.Fx.Contexts.Scoped;
using Calrara.Fx.Http;
using Calrara.Fx.Http.Common;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;
using Calrara.Fx.Messaging;
using Calrara.Fx.Tenant;
using Calrara.Fx.Utilities;

// ReSharper disable once CheckNamespace
namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Add a cache that is a dual layer cache. So a memory cache backing with a sync. across nodes.
        /// Easy and direct wa to getting a sync cache for your extension.
        /// Simple use your memory cache instance, in the same injectable object as you want to use the cache.
        /// </summary>
        /// <typeparam name="T">Type of a class which inherits from ExtensionTargetedCalraraSynchronizedMemoryCache, so it can be used as a singleton and created as a instance</typeparam>
        /// <param name="serviceCollection">Your service collection</param>
        /// <param name="extensionId">The id of your extension, so you can target it.</param>
        /// <returns>The service collection to register in, use .AddSynchronizedCacheForExtension</returns>
        public static IServiceCollection AddSynchronizedCacheForExtension<T>(this IServiceCollection serviceCollection, Guid extensionId) where T : ExtensionTargetedCalraraSynchronizedMemoryCache, new()
        {
            // Each extension cache must be its own class, because T is registered as a singleton
            // keyed by type; a second registration of T throws here.
            var existingImplementation = serviceCollection.Where(x => x.ServiceType == typeof(T)).FirstOrDefault();
            if (existingImplementation.IsNotNull())
            {
                throw new ArgumentException("Can't AddSynchronizedCacheForExtension for type T. The type is already registered. Must be a new class registered for your extension, e.g. just let MySynchronizedCache inherit from ExtensionTargetedCalraraSynchronizedMemoryCache, and register");
            }

            // One IRegisterSynchorizedCacheInstance is added per call, so several extensions can
            // each contribute a cache to the same collection.
            serviceCollection.AddSingleton<IRegisterSynchorizedCacheInstance>(sp =>
            {
                // The extension id is checked only when this factory runs, so a wrong id fails
                // when the singleton is first resolved, not at registration.
                var extension = sp.GetRequiredService<ICalraraExtensions>().All.FirstOrDefault(x => x.ExtensionId == extensionId);

                if (extension.IsNull())
                {
                    throw new ArgumentException($"Can't {nameof(AddSynchronizedCacheForExtension)} for extension id {extensionId} it's not matching a deployed extension. If running locally check your appsettings.");
                }

                var messageBusFactory = sp.GetRequiredService<IMessageBusFactory>();
                // The cache is scoped to the extension id, so its messages go only to nodes of
                // that extension.
                var instance = new CalraraSynchronizedMemoryCache(sp.GetRequiredService<IMemoryCache>(), messageBusFactory, extension.ExtensionId, sp.GetRequiredService<ILogger<CalraraSynchronizedMemoryCache>>(), sp.GetRequiredService<ILogFileService>());
                return new RegisterSynchorizedCacheInstance(instance);
            });
            
            serviceCollection.AddSingleton<T>(sp =>
            {
                // T gets its instance from the provider rather than building a new cache here.
                var synchronizedCacheProvider = sp.GetRequiredService<ICalraraSynchronizedCacheProvider>();
                
                // First is used because the registration factory above already threw for an
                // unknown id; if T is resolved on its own, an unknown id throws
                // InvalidOperationException here.
                var extension = sp.GetRequiredService<ICalraraExtensions>().All.First(x => x.ExtensionId == extensionId);
                var instance = synchronizedCacheProvider.GetForExtension(extension);

                return new T() { Instance = instance };
            });
            
            return serviceCollection;
        }

        /// <summary>
        /// Registers T as scoped along with an IConfiguredHttpClient wrapper that resolves the same
        /// scoped T.
        /// </summary>
        public static IServiceCollection AddAsConfiguredHttpClient<T>(this IServiceCollection serviceCollection) where T : class, IServiceHttpClient
        {
            serviceCollection.AddScoped<T>();

            serviceCollection.AddScoped<IConfiguredHttpClient<T>>(sp => new ConfiguredHttpClient<T>(sp.GetRequiredService<T>()));
            return serviceCollection;
        }

        /// <summary>
        /// Same as above, but T is created by the given factory in each scope.
        /// </summary>
        public static IServiceCollection AddAsConfiguredHttpClient<T>(this IServiceCollection serviceCollection, Func<IServiceProvider, T> instanceCreatorFunc) where T : class, IServiceHttpClient
        {
            serviceCollection.AddScoped<T>(sp => instanceCreatorFunc(sp));

            serviceCollection.AddScoped<IConfiguredHttpClient<T>>(sp => new ConfiguredHttpClient<T>(sp.GetRequiredService<T>()));
            return serviceCollection;
        }

        public static IServiceCollection AddHttpClientConfiguration<T>(this IServiceCollection serviceCollection) where T : class, IHttpRequestConfiguration<T>
        {
            serviceCollection.AddScoped<IHttpRequestConfiguration<T>, T>();
            return serviceCollection;
        }

        /// <summary>
        /// The context configuration and both of its interfaces resolve to one shared scoped
        /// instance, so their state stays consistent within a request.
        /// </summary>
        public static IServiceCollection AddHttpClientContextConfiguration<T>(this IServiceCollection serviceCollection) where T : class, IHttpRequestConfiguration<T>, IHttpCalraraContextRequestConfiguration
        {
            serviceCollection.AddScoped<T>();
            serviceCollection.AddScoped<IHttpRequestConfiguration<T>>(sp => sp.GetRequiredService<T>());
            serviceCollection.AddScoped<IHttpCalraraContextRequestConfiguration>(sp => sp.GetRequiredService<T>());

            return serviceCollection;
        }

        public static IServiceCollection AddAsyncHttpClientConfiguration<T>(this IServiceCollection serviceCollection) where T : class, IAsyncHttpRequestConfiguration<T>
        {
            serviceCollection.AddScoped<IAsyncHttpRequestConfiguration<T>, T>();
            return serviceCollection;
        }

        /// <summary>
        /// Async counterpart of AddHttpClientContextConfiguration; both interfaces share one scoped
        /// T.
        /// </summary>
        public static IServiceCollection AddAsyncHttpClientContextConfiguration<T>(this IServiceCollection serviceCollection) where T : class, IAsyncHttpRequestConfiguration<T>, IAsyncHttpCalraraContextRequestConfiguration
        {
            serviceCollection.AddScoped<T>();
            serviceCollection.AddScoped<IAsyncHttpRequestConfiguration<T>>(sp => sp.GetRequiredService<T>());
            serviceCollection.AddScoped<IAsyncHttpCalraraContextRequestConfiguration>(sp => sp.GetRequiredService<T>());

            return serviceCollection;
        }

        /// <summary>
        /// Add a scoped instance of the service.
        /// </summary>
        /// <typeparam name="TInterface">The interface used to configure the http context</typeparam>
        /// <typeparam name="TImplementation">The Http context that will be added to the service container.</typeparam>
        /// <param name="serviceCollection">The service collection</param>
        /// <param name="configure">Optional. Here is where you createContext correctly the scoped context. E.g. Include app context. The ISession can be found here with the service provider.</param>
        /// <returns></returns>
        public static IServiceCollection AddCalraraParamScopedContext<TInterface, TImplementation>(this IServiceCollection serviceCollection, Action<IServiceProvider, TImplementation> configure = null)
            where TInterface : class
            where TImplementation : class, TInterface, new()
        {
            // Add the binding in the singleton for the context resolver to easily discover new scoped http contexts
            serviceCollection.AddSingleton<IScopedContextBinding>((serviceProvider) =>
            {
                // The binding records only the implementation type; the resolver creates the
                // instance.
                return new ScopedContextBinding(typeof(TImplementation));
            });

            // Add the Http Context to the scoped collection
            serviceCollection.AddScoped<TInterface>((serviceProvider) =>
            {
                var implementation = serviceProvider.GetRequiredService<IScopedContextResolver>().GetScopedContext<TImplementation>();
                // configure runs on every scope that resolves TInterface, after the resolver has
                // produced the instance.
                configure?.Invoke(serviceProvider, implementation);
                return implementation;
            });
            return serviceCollection;
        }

        /// <summary>
        /// Add the necessary components to use the Calrara distributed cache
        /// </summary>
        public static IServiceCollection AddCalraraDistributedCache<T>(this IServiceCollection serviceCollection)
        {
            // T is not used; each call adds another registration of the same distributed cache.
            serviceCollection.AddSingleton<ICalraraDistributedCache, CalraraDistributedCache>();
            return serviceCollection;
        }
    }
}
