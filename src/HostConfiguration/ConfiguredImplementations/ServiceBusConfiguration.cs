/*
 * Registers the host's message bus, bus factory and queue bus as singletons, then a queue service
 * in a keyed scoped slot that defaults to QueueServiceOverHttp. The host's required and optional
 * callbacks run inside the queued action and call the Add methods here. The default queue service
 * is given only after them, so a queue service from the host reaches the slot first. Bus
 * registrations are plain singletons, so repeated calls stack and the last one resolves.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Calrara.Fx.Messaging;
using Calrara.Fx.Queues;

namespace Calrara.Fx.HostConfiguration.ConfiguredImplementations
{
    /// <summary>
    /// Registers the host's message bus, bus factory and queue bus, and the queue service.
    /// </summary>
    internal class ServiceBusConfiguration : CalraraHostConfigurationBase, IFxServiceBusRequiredImplementations, IFxServiceBusOptionalImplementations
    {
        public ServiceBusConfiguration(ICalraraNetStandardConfiguration config) : base(config)
        {
        }

        private class ImplementationKeys
        {
            public const string QueueService = "b8e4c2d7-1a90-4f63-8e25-7d3b6a0f9c42";
        }

        /// <summary>
        /// The queue service over HTTP is the default; a host's own queue service wins.
        /// </summary>
        public void AddImplementations(Action<IFxServiceBusRequiredImplementations> requiredImplementations, Action<IFxServiceBusOptionalImplementations> optionalImplementations = null)
        {
            AddImplementationsInternal(services =>
            {
                // This is keyed on the lambda's method, so a repeated AddImplementations in the
                // same configuration skips both its callbacks and the default.
                Config.RunOneTimeOnly(() =>
                {
                    requiredImplementations(this);
                    // This must stay before the default queue service below; if the default came
                    // first, it would take the slot.
                    optionalImplementations?.Invoke(this);

                    ((IFxServiceBusOptionalImplementations)this).AddQueueService<QueueServiceOverHttp>();
                });
            });
        }

        public IFxServiceBusRequiredImplementations AddMessageBus(Func<IServiceProvider, IMessageBus> implementationFactory)
        {
            AddService(services => services.AddSingleton(implementationFactory));
            return this;
        }

        public IFxServiceBusRequiredImplementations AddMessageBus<T>() where T : class, IMessageBus
        {
            AddService(services => services.AddSingleton<IMessageBus, T>());
            return this;
        }

        public IFxServiceBusRequiredImplementations AddMessageBusFactory(Func<IServiceProvider, IMessageBusFactory> implementationFactory)
        {
            AddService(services => services.AddSingleton(implementationFactory));
            return this;
        }

        public IFxServiceBusRequiredImplementations AddMessageBusFactory<T>() where T : class, IMessageBusFactory
        {
            AddService(services => services.AddSingleton<IMessageBusFactory, T>());
            return this;
        }

        public IFxServiceBusRequiredImplementations AddQueueBus(Func<IServiceProvider, IQueueBus> implementationFactory)
        {
            AddService(services => services.AddSingleton(implementationFactory));
            return this;
        }

        public IFxServiceBusRequiredImplementations AddQueueBus<T>() where T : class, IQueueBus
        {
            AddService(services => services.AddSingleton<IQueueBus, T>());
            return this;
        }

        /// <summary>
        /// This shares the QueueService slot key with the generic overload.
        /// </summary>
        public IFxServiceBusOptionalImplementations AddQueueService(Func<IServiceProvider, IQueueService> implementationFactory)
        {
            AddScopedOnce(ImplementationKeys.QueueService, implementationFactory);
            return this;
        }

        /// <summary>
        /// This is implemented explicitly, so it is reached only through
        /// IFxServiceBusOptionalImplementations. That is why AddImplementations casts this to that
        /// interface to add the default.
        /// </summary>
        IFxServiceBusOptionalImplementations IFxServiceBusOptionalImplementations.AddQueueService<T>()
        {
            AddScopedOnce<IQueueService, T>(ImplementationKeys.QueueService);
            return this;
        }
    }
}
