using Calrara.Fx.Tenant;

namespace Calrara.Fx.Caching
{
    /// <summary>
    /// Base of a singleton that hands out the synchronized cache of one extension. Each extension
    /// registers a class of its own, derived from this one, with AddSynchronizedCacheForExtension.
    /// </summary>
    public class ExtensionTargetedCalraraSynchronizedMemoryCache
    {
        /// <summary>
        /// The synchronized cache of the extension.
        /// </summary>
        public ICalraraSynchronizedMemoryCache Instance { get; internal set; }
    }

    /// <summary>
    /// The synchronized cache of the current extension.
    /// </summary>
    public class CalraraTargetedSynchronizedMemoryCache : ExtensionTargetedCalraraSynchronizedMemoryCache
    {
        internal CalraraTargetedSynchronizedMemoryCache(ICalraraSynchronizedCacheProvider synchronizedCacheProvider, ICalraraExtensions calraraExtensions)
        {
            Instance = synchronizedCacheProvider.GetForExtension(calraraExtensions.Current);
        }
    }
}
