using Calrara.Fx.Messaging;
using Calrara.Fx.Models.Messaging;
using Calrara.Fx.Utilities;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Caching
{
    /// <summary>
    /// A <see cref="CalraraMemoryCache"/> on every node of one extension, kept in step over the
    /// message bus: a synchronized set or a remove on one node makes every other node drop the key,
    /// with reason <see cref="CalraraCacheChangeReason.SynchronizedRefresh"/>, so they read it anew.
    /// Plain Set calls stay on the node.
    /// </summary>
    public class CalraraSynchronizedMemoryCache : CalraraMemoryCache, ICalraraSynchronizedMemoryCache
    {
        private readonly Guid _nodeId = Guid.NewGuid();
        private readonly IMessageBus _messageBus;
        private readonly Topic<SynchronizedCacheMessage> _topic;
        private readonly ILogger<CalraraSynchronizedMemoryCache> _logger;
        private readonly ILogFileService _logFileService;

        /// <summary>
        /// Opens the bus on the extension's own topic and starts listening to the other nodes.
        /// </summary>
        public CalraraSynchronizedMemoryCache(IMemoryCache memoryCache, IMessageBusFactory messageBusFactory, Guid extensionId, ILogger<CalraraSynchronizedMemoryCache> logger, ILogFileService logFileService) : base(memoryCache)
        {
            ExtensionId = extensionId;
            _logger = logger;
            _logFileService = logFileService;
            var topicName = $"calrara-synchronized-cache-{extensionId:N}";
            _messageBus = messageBusFactory.Create(topicName);
            _topic = new Topic<SynchronizedCacheMessage>(topicName);
            _ = LogFailureAsync("subscribe", () => _messageBus.SubscribeAsync(_topic, OnMessageAsync).AsTask());
        }

        /// <summary>
        /// The extension whose nodes share this cache.
        /// </summary>
        public Guid ExtensionId { get; }

        /// <summary>
        /// Removes the key here and on every other node.
        /// </summary>
        public override void Remove(string key)
        {
            base.Remove(key);
            PublishChange(key);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> SetAsSynchronized<T>(string key, T value)
        {
            return Store(key, value, null, null, null, null, true);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> SetAsSynchronized<T>(string key, T value, params ICacheDependency[] dependencies)
        {
            return Store(key, value, null, null, dependencies, null, true);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> SetAsSynchronized<T>(string key, T value, TimeSpan absoluteExpirationRelativeToNow, params ICacheDependency[] dependencies)
        {
            return Store(key, value, absoluteExpirationRelativeToNow, null, dependencies, null, true);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> SetAsSynchronizedWithState<T>(string key, T value, TimeSpan absoluteExpirationRelativeToNow, ICacheDependency[] dependencies, object setState)
        {
            return Store(key, value, absoluteExpirationRelativeToNow, null, dependencies, setState, true);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> SetAsSynchronized<T>(TimeSpan slidingExpiration, string key, T value, params ICacheDependency[] dependencies)
        {
            return Store(key, value, null, slidingExpiration, dependencies, null, true);
        }

        /// <inheritdoc />
        public ICacheDependencyResult<T> SetAsSynchronizedWithState<T>(TimeSpan slidingExpiration, string key, T value, ICacheDependency[] dependencies, object setState)
        {
            return Store(key, value, null, slidingExpiration, dependencies, setState, true);
        }

        /// <summary>
        /// Like GetOrSetDependencyCache; a value the factory made and the cache stored is announced to
        /// the other nodes.
        /// </summary>
        public ICacheDependencyResult<T> GetOrSetAsSynchronized<T>(string key, Func<ICalraraDependencyCacheEntry, T> setItemFactory)
        {
            return GetOrSetCoreAsync(key, entry => new ValueTask<T>(setItemFactory(entry)), true).GetAwaiter().GetResult();
        }

        /// <inheritdoc cref="GetOrSetAsSynchronized{T}" />
        public Task<ICacheDependencyResult<T>> GetOrSetAsSynchronizedAsync<T>(string key, Func<ICalraraDependencyCacheEntry, Task<T>> setItemFactory)
        {
            return GetOrSetCoreAsync(key, entry => new ValueTask<T>(setItemFactory(entry)), true).AsTask();
        }

        /// <summary>
        /// Like GetDependencyCacheAndRefreshIfNeeded; a refreshed value is announced to the other nodes.
        /// </summary>
        public ICacheDependencyResult<IRefreshableCacheObject<T>> GetSynchronizedCacheAndRefreshIfNeeded<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraDependencyCacheEntry, T> setItemFactory)
        {
            return RefreshCoreAsync(key, absoluteRefreshTimeRelativeToNow, entry => new ValueTask<T>(setItemFactory(entry)), true).GetAwaiter().GetResult();
        }

        /// <inheritdoc cref="GetSynchronizedCacheAndRefreshIfNeeded{T}" />
        public Task<ICacheDependencyResult<IRefreshableCacheObject<T>>> GetSynchronizedCacheAndRefreshIfNeededAsync<T>(string key, TimeSpan absoluteRefreshTimeRelativeToNow, Func<ICalraraDependencyCacheEntry, Task<T>> setItemFactory)
        {
            return RefreshCoreAsync(key, absoluteRefreshTimeRelativeToNow, entry => new ValueTask<T>(setItemFactory(entry)), true).AsTask();
        }

        private protected override void PublishChange(string key)
        {
            _ = LogFailureAsync($"publish key {key}", () => _messageBus.PublishAsync(_topic, new SynchronizedCacheMessage { Key = key, SenderId = _nodeId }));
        }

        private Task OnMessageAsync(SynchronizedCacheMessage message)
        {
            return LogFailureAsync($"refresh key {message.Key}", () =>
            {
                if (message.SenderId != _nodeId)
                {
                    RemoveEntry(message.Key, null, CalraraCacheChangeReason.SynchronizedRefresh, []);
                }
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Runs the bus work; a failure is logged and written to the log file, not thrown, since
        /// nobody awaits it.
        /// </summary>
        private async Task LogFailureAsync(string action, Func<Task> work)
        {
            try
            {
                await work();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Synchronized cache of extension {ExtensionId} could not {Action}", ExtensionId, action);
                _logFileService?.CreateWriter(nameof(CalraraSynchronizedMemoryCache)).WriteLine($"Extension {ExtensionId} could not {action}: {ex.Message}");
            }
        }
    }

    /// <summary>
    /// Sent by a node when it set or removed a key on purpose.
    /// </summary>
    internal sealed class SynchronizedCacheMessage
    {
        public string Key { get; set; }
        public Guid SenderId { get; set; }
    }
}
