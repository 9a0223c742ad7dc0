/*
 * Hands out one CalraraSynchronizedMemoryCache per extension id and records, per extension,
 * whether untyped access is blocked. GetForExtension looks first in its dictionary, then among the
 * registered instances for a synchronized memory cache with the same ExtensionId. Only if both
 * fail does it create one over the shared memory cache, bus factory and logging. Whichever cache
 * it gets is kept, together with the stack trace of that first request. All four methods lock the
 * same dictionary, so lookups, creation and the block set cannot interleave across threads.
 */
using Calrara.Fx.Messaging;
using Calrara.Fx.Models.Deployments;
using Calrara.Fx.Utilities;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calrara.Fx.Caching
{
    /// <summary>
    /// One synchronized cache per extension: the registered one for that extension when there is
    /// one, otherwise one created on first use and kept.
    /// </summary>
    internal class CalraraSynchronizedCacheProvider : ICalraraSynchronizedCacheProvider
    {
        /// <summary>
        /// Each value pairs the cache with Environment.StackTrace captured when that cache was
        /// first handed out.
        /// </summary>
        private readonly Dictionary<Guid, (CalraraSynchronizedMemoryCache Cache, string StackTrace)> _instances = new();
        /// <summary>
        /// Extension ids passed to BlockUntypedAccess; nothing here removes them.
        /// </summary>
        private readonly HashSet<Guid> _blocked = new();
        private readonly IEnumerable<IRegisterSynchorizedCacheInstance> _registeredInstances;
        private readonly IMemoryCache _memoryCache;
        private readonly IMessageBusFactory _messageBusFactory;
        private readonly ILogger<CalraraSynchronizedMemoryCache> _logger;
        private readonly ILogFileService _logFileService;

        public CalraraSynchronizedCacheProvider(IEnumerable<IRegisterSynchorizedCacheInstance> registeredInstances, IMemoryCache memoryCache, IMessageBusFactory messageBusFactory, ILogger<CalraraSynchronizedMemoryCache> logger, ILogFileService logFileService)
        {
            _registeredInstances = registeredInstances;
            _memoryCache = memoryCache;
            _messageBusFactory = messageBusFactory;
            _logger = logger;
            _logFileService = logFileService;
        }

        public CalraraSynchronizedMemoryCache GetForExtension(CalraraExtension calraraExtension)
        {
            var extensionId = calraraExtension.ExtensionId;
            lock (_instances)
            {
                if (!_instances.TryGetValue(extensionId, out var kept))
                {
                    // The registered instances are searched only on the first request for an
                    // extension. OfType skips registered instances of other types, and when two
                    // match, the first one wins.
                    var cache = _registeredInstances.Select(x => x.RegisteredInstance).OfType<CalraraSynchronizedMemoryCache>().FirstOrDefault(x => x.ExtensionId == extensionId)
                        ?? new CalraraSynchronizedMemoryCache(_memoryCache, _messageBusFactory, extensionId, _logger, _logFileService);
                    // Creating and storing under the lock keeps two threads from building two
                    // caches, and so two bus subscriptions, for one id; later calls get this same
                    // instance.
                    _instances[extensionId] = kept = (cache, Environment.StackTrace);
                }
                return kept.Cache;
            }
        }

        /// <summary>
        /// True unless untyped access was blocked for the extension.
        /// </summary>
        public bool AllowUntypedAccess(CalraraExtension calraraExtension)
        {
            lock (_instances)
            {
                return !_blocked.Contains(calraraExtension.ExtensionId);
            }
        }

        /// <summary>
        /// Blocking leaves any cache already handed out untouched and only changes what
        /// AllowUntypedAccess answers; blocking twice has no further effect.
        /// </summary>
        public void BlockUntypedAccess(CalraraExtension calraraExtension)
        {
            lock (_instances)
            {
                _blocked.Add(calraraExtension.ExtensionId);
            }
        }

        /// <summary>
        /// The stack trace of the first request for the extension's cache; null before that.
        /// </summary>
        public string GetRegistrationStackTrace(CalraraExtension calraraExtension)
        {
            lock (_instances)
            {
                return _instances.TryGetValue(calraraExtension.ExtensionId, out var kept) ? kept.StackTrace : null;
            }
        }
    }

    /// <summary>
    /// Carries a synchronized cache created at registration to the provider.
    /// </summary>
    internal class RegisterSynchorizedCacheInstance : IRegisterSynchorizedCacheInstance
    {
        public RegisterSynchorizedCacheInstance(ICalraraSynchronizedMemoryCache registeredInstance)
        {
            RegisteredInstance = registeredInstance;
        }

        public ICalraraSynchronizedMemoryCache RegisteredInstance { get; }
    }
}
