// Stand-in for the host's message bus: topics live in this process; every message is copied
// through JSON so subscribers never share the publisher's objects, as on a real bus.
using System.Collections.Concurrent;
using Calrara.Fx.Messaging;
using Calrara.Fx.Models.Messaging;
using Newtonsoft.Json;

namespace CalraraStubs.Host;

public class InMemoryMessageBus : IMessageBus
{
    private readonly ConcurrentDictionary<SubscriptionToken, (string Topic, Func<string, string, Task> Handler)> subscriptions = new();

    public ValueTask<SubscriptionToken> SubscribeAsync<TMessage>(Topic<TMessage> topic, Func<TMessage, Task> action) where TMessage : class, new()
        => Subscribe(topic.Name, (message, _) => action(JsonConvert.DeserializeObject<TMessage>(message)), false);

    public ValueTask<SubscriptionToken> SubscribeAsync<TMessage, TMetadata>(Topic<TMessage, TMetadata> topic, Func<TMessage, TMetadata, Task> action) where TMessage : class, new() where TMetadata : class, new()
        => Subscribe(topic.Name, (message, metadata) => action(JsonConvert.DeserializeObject<TMessage>(message), JsonConvert.DeserializeObject<TMetadata>(metadata)), false);

    public ValueTask<SubscriptionToken> SubscribeOnceAsync<TMessage>(Topic<TMessage> topic, Func<TMessage, Task> action) where TMessage : class, new()
        => Subscribe(topic.Name, (message, _) => action(JsonConvert.DeserializeObject<TMessage>(message)), true);

    public ValueTask<SubscriptionToken> SubscribeOnceAsync<TMessage, TMetadata>(Topic<TMessage, TMetadata> topic, Func<TMessage, TMetadata, Task> action) where TMessage : class, new() where TMetadata : class, new()
        => Subscribe(topic.Name, (message, metadata) => action(JsonConvert.DeserializeObject<TMessage>(message), JsonConvert.DeserializeObject<TMetadata>(metadata)), true);

    public Task PublishAsync<TMessage>(Topic<TMessage> topic, TMessage message, MessageSettings messageSettings = null) where TMessage : class, new()
        => Publish(topic.Name, JsonConvert.SerializeObject(message), null);

    public Task PublishAsync<TMessage, TMetadata>(Topic<TMessage, TMetadata> topic, TMessage message, TMetadata metadata, MessageSettings messageSettings = null) where TMessage : class, new() where TMetadata : class, new()
        => Publish(topic.Name, JsonConvert.SerializeObject(message), JsonConvert.SerializeObject(metadata));

    public void Unsubscribe(SubscriptionToken token) => subscriptions.TryRemove(token, out _);

    public Task PublishHeartbeat() => PublishAsync(new Topic<Heartbeat>("heartbeat"), new Heartbeat { Time = DateTimeOffset.UtcNow });

    private ValueTask<SubscriptionToken> Subscribe(string topic, Func<string, string, Task> handler, bool once)
    {
        var token = new SubscriptionToken();
        subscriptions[token] = (topic, once ? (message, metadata) => { Unsubscribe(token); return handler(message, metadata); } : handler);
        return ValueTask.FromResult(token);
    }

    private async Task Publish(string topic, string message, string metadata)
    {
        foreach (var subscription in subscriptions.Values.Where(s => s.Topic == topic).ToList())
            await subscription.Handler(message, metadata);
    }

    public class Heartbeat
    {
        public DateTimeOffset Time { get; set; }
    }
}

/// <summary>
/// Hands out one in-memory bus per name. StandInHost registers the factory (and the bus) by type,
/// so each start gets its own: two starts of one process meet on a name only when they are handed
/// the same factory instance.
/// </summary>
public class InMemoryMessageBusFactory : IMessageBusFactory
{
    private readonly ConcurrentDictionary<string, InMemoryMessageBus> buses = new();

    public IMessageBus Create(string topic) => buses.GetOrAdd(topic, _ => new InMemoryMessageBus());

    public IMessageBus Create(string connectionString, string topic) => Create(topic);
}
