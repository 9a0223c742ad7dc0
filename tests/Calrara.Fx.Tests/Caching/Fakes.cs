using Calrara.Fx.Caching;
using Calrara.Fx.Messaging;
using Calrara.Fx.Models.Deployments;
using Calrara.Fx.Models.Messaging;
using Calrara.Fx.Tenant;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Internal;
using Microsoft.Extensions.Logging.Abstractions;

namespace Calrara.Fx.Tests.Caching
{
    /// <summary>One bus shared by every node of a test: delivers each message to every subscriber of its topic.</summary>
    internal class InMemoryBus : IMessageBus, IMessageBusFactory
    {
        private readonly List<(string Topic, Func<object, Task> Action)> _subscriptions = new();

        public IMessageBus Create(string topic) => this;
        public IMessageBus Create(string connectionString, string topic) => this;

        public ValueTask<SubscriptionToken> SubscribeAsync<TMessage>(Topic<TMessage> topic, Func<TMessage, Task> action) where TMessage : class, new()
        {
            _subscriptions.Add((topic.Name, message => action((TMessage)message)));
            return new ValueTask<SubscriptionToken>(new SubscriptionToken());
        }

        public async Task PublishAsync<TMessage>(Topic<TMessage> topic, TMessage message, MessageSettings messageSettings = null) where TMessage : class, new()
        {
            foreach (var subscription in _subscriptions.Where(x => x.Topic == topic.Name).ToList())
            {
                await subscription.Action(message);
            }
        }

        public ValueTask<SubscriptionToken> SubscribeAsync<TMessage, TMetadata>(Topic<TMessage, TMetadata> topic, Func<TMessage, TMetadata, Task> action) where TMessage : class, new() where TMetadata : class, new() => throw new NotSupportedException();
        public ValueTask<SubscriptionToken> SubscribeOnceAsync<TMessage>(Topic<TMessage> topic, Func<TMessage, Task> action) where TMessage : class, new() => throw new NotSupportedException();
        public ValueTask<SubscriptionToken> SubscribeOnceAsync<TMessage, TMetadata>(Topic<TMessage, TMetadata> topic, Func<TMessage, TMetadata, Task> action) where TMessage : class, new() where TMetadata : class, new() => throw new NotSupportedException();
        public Task PublishAsync<TMessage, TMetadata>(Topic<TMessage, TMetadata> topic, TMessage message, TMetadata metadata, MessageSettings messageSettings = null) where TMessage : class, new() where TMetadata : class, new() => throw new NotSupportedException();
        public void Unsubscribe(SubscriptionToken token) => throw new NotSupportedException();
        public Task PublishHeartbeat() => throw new NotSupportedException();
    }

    internal class Extensions(CalraraExtension current) : ICalraraExtensions
    {
        public CalraraExtension Current => current;
        public IList<CalraraExtension> All => [current];
    }

    internal class TestClock : ISystemClock
    {
        public DateTimeOffset UtcNow { get; set; } = DateTimeOffset.UtcNow;
    }

    internal static class Make
    {
        public static MemoryCache MemoryCache(ISystemClock clock = null) => new(new MemoryCacheOptions { Clock = clock });

        public static CalraraSynchronizedMemoryCache Node(InMemoryBus bus, Guid extensionId) =>
            new(MemoryCache(), bus, extensionId, NullLogger<CalraraSynchronizedMemoryCache>.Instance, null);
    }
}
