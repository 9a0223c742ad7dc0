using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Calrara.Fx.Caching;
using Calrara.Fx.Tenant;
using Calrara.Fx.Utilities;

namespace Calrara.Fx.HostConfiguration.ConfiguredImplementations
{
    /// <summary>
    /// Registers the memory caches: the local dependency cache, the session cache state and, as
    /// the two flags say, the synchronized cache of the current extension and its targeted form.
    /// </summary>
    internal class CachesConfiguration : CalraraHostConfigurationBase, IFxCacheOptionalOptions
    {
        public CachesConfiguration(ICalraraNetStandardConfiguration config) : base(config)
        {
        }

        public bool UseSynchronizedMemoryCache { get; set; } = true;

        public bool UseCalraraTargetedSynchronizedMemoryCache { get; set; } = true;

        /// <summary>
        /// The flags are read when the services are configured, after every option has been given.
        /// </summary>
        public void AddImplementations(Action<IFxCacheOptionalOptions> optionalImplementations = null)
        {
            optionalImplementations?.Invoke(this);
            AddImplementationsInternal(services =>
            {
                Config.RunOneTimeOnly(() =>
                {
                    services.AddMemoryCache();
                    services.AddSingleton<CalraraMemoryCache>();
                    services.AddSingleton<ICalraraMemoryCache>(sp => sp.GetRequiredService<CalraraMemoryCache>());
                    services.AddSingleton<ICalraraMemoryDependencyCache>(sp => sp.GetRequiredService<CalraraMemoryCache>());
                    services.AddScoped<ISessionCacheStateManager, SessionCacheStateManager>();
                    services.TryAddSingleton<ILogFileService, LoggerLogFileService>();
                    services.AddSingleton<ICalraraSynchronizedCacheProvider, CalraraSynchronizedCacheProvider>();

                    if (UseSynchronizedMemoryCache)
                        services.AddSingleton<ICalraraSynchronizedMemoryCache>(sp => sp.GetRequiredService<ICalraraSynchronizedCacheProvider>().GetForExtension(sp.GetRequiredService<ICalraraExtensions>().Current));
                    if (UseCalraraTargetedSynchronizedMemoryCache)
                        services.AddSingleton(sp => new CalraraTargetedSynchronizedMemoryCache(sp.GetRequiredService<ICalraraSynchronizedCacheProvider>(), sp.GetRequiredService<ICalraraExtensions>()));
                });
            });
        }
    }
}
