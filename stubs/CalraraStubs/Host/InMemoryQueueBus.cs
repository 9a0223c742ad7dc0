// Stand-in for the host's queue bus: queues live in this process; every listener of a queue
// reads every message on it, those queued before it started listening included.
using System.Collections.Concurrent;
using Calrara.Fx.Models.Messaging;
using Calrara.Fx.Models.Queues;
using Calrara.Fx.Queues;
using Newtonsoft.Json;
using Queues = Calrara.Fx.Queues;

namespace CalraraStubs.Host;

public class InMemoryQueueBus : IQueueBus
{
    private readonly ConcurrentDictionary<string, List<(string Message, string Metadata)>> queued = new();
    private readonly ConcurrentDictionary<string, List<Func<string, string, Task>>> listeners = new();

    public ValueTask<Guid> EnqueueAsync<TMessage>(Queues.Queue<TMessage> queue, TMessage message, MessageSettings messageSettings = null) where TMessage : class, new()
        => Enqueue(queue.Name, message, null);

    public ValueTask<Guid> EnqueueAsync<TMessage, TMetadata>(Queues.Queue<TMessage, TMetadata> queue, TMessage message, TMetadata metadata, MessageSettings messageSettings = null) where TMessage : class, new() where TMetadata : class, new()
        => Enqueue(queue.Name, message, metadata);

    public ValueTask<Guid> EnqueueAsync<TMessage>(Queues.Queue<TMessage> queue, TMessage message, Guid extensionId, MessageSettings messageSettings = null) where TMessage : class, new()
        => Enqueue(queue.Name, message, null);

    public ValueTask<Guid> EnqueueAsync<TMessage, TMetadata>(Queues.Queue<TMessage, TMetadata> queue, TMessage message, TMetadata metadata, Guid extensionId, MessageSettings messageSettings = null) where TMessage : class, new() where TMetadata : class, new()
        => Enqueue(queue.Name, message, metadata);

    public IQueueBus DequeueAsync<TMessage>(Queues.Queue<TMessage> queue, Func<TMessage, Task> action) where TMessage : class, new()
        => Listen(queue.Name, (message, _) => action(JsonConvert.DeserializeObject<TMessage>(message)));

    public IQueueBus DequeueAsync<TMessage, TMetadata>(Queues.Queue<TMessage, TMetadata> queue, Func<TMessage, TMetadata, Task> action) where TMessage : class, new() where TMetadata : class, new()
        => Listen(queue.Name, (message, metadata) => action(JsonConvert.DeserializeObject<TMessage>(message), JsonConvert.DeserializeObject<TMetadata>(metadata)));

    /// <summary>The bus keeps no progress; the queue service does.</summary>
    public ValueTask<QueueMessageProgress> GetProgress(Guid queueMessageId) => ValueTask.FromResult<QueueMessageProgress>(null);

    private async ValueTask<Guid> Enqueue(string queue, object message, object metadata)
    {
        var item = (JsonConvert.SerializeObject(message), JsonConvert.SerializeObject(metadata));
        queued.GetOrAdd(queue, _ => new()).Add(item);
        foreach (var listener in listeners.GetOrAdd(queue, _ => new()).ToList())
            await listener(item.Item1, item.Item2);
        return Guid.NewGuid();
    }

    private IQueueBus Listen(string queue, Func<string, string, Task> listener)
    {
        listeners.GetOrAdd(queue, _ => new()).Add(listener);
        foreach (var (message, metadata) in queued.GetOrAdd(queue, _ => new()).ToList())
            listener(message, metadata).GetAwaiter().GetResult();
        return this;
    }
}
