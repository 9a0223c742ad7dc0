// Stand-in for the host's queue bus: queues live in this process, one per extension and name, and
// a queue without an extension id is the current extension's; every listener of a queue reads
// every message on it, those queued before it started listening included. A message is Queued
// until a listener takes it, then Processing, then Completed, or Failed when the listener throws;
// GetProgress answers from that.
using System.Collections.Concurrent;
using Calrara.Fx.Models.Messaging;
using Calrara.Fx.Models.Queues;
using Calrara.Fx.Queues;
using Calrara.Fx.Tenant;
using Newtonsoft.Json;
using Queues = Calrara.Fx.Queues;

namespace CalraraStubs.Host;

public class InMemoryQueueBus : IQueueBus
{
    private readonly Guid currentExtensionId;
    private readonly ConcurrentDictionary<string, List<(Guid Id, string Message, string Metadata)>> queued = new();
    private readonly ConcurrentDictionary<string, List<Func<string, string, Task>>> listeners = new();
    private readonly ConcurrentDictionary<Guid, QueueMessageProgress> progress = new();

    public InMemoryQueueBus(ICalraraExtensions extensions)
    {
        currentExtensionId = extensions.Current.ExtensionId;
    }

    public ValueTask<Guid> EnqueueAsync<TMessage>(Queues.Queue<TMessage> queue, TMessage message, MessageSettings messageSettings = null) where TMessage : class, new()
        => Enqueue(currentExtensionId, queue.Name, message, null);

    public ValueTask<Guid> EnqueueAsync<TMessage, TMetadata>(Queues.Queue<TMessage, TMetadata> queue, TMessage message, TMetadata metadata, MessageSettings messageSettings = null) where TMessage : class, new() where TMetadata : class, new()
        => Enqueue(currentExtensionId, queue.Name, message, metadata);

    public ValueTask<Guid> EnqueueAsync<TMessage>(Queues.Queue<TMessage> queue, TMessage message, Guid extensionId, MessageSettings messageSettings = null) where TMessage : class, new()
        => Enqueue(extensionId, queue.Name, message, null);

    public ValueTask<Guid> EnqueueAsync<TMessage, TMetadata>(Queues.Queue<TMessage, TMetadata> queue, TMessage message, TMetadata metadata, Guid extensionId, MessageSettings messageSettings = null) where TMessage : class, new() where TMetadata : class, new()
        => Enqueue(extensionId, queue.Name, message, metadata);

    public IQueueBus DequeueAsync<TMessage>(Queues.Queue<TMessage> queue, Func<TMessage, Task> action) where TMessage : class, new()
        => Listen(queue.Name, (message, _) => action(JsonConvert.DeserializeObject<TMessage>(message)));

    public IQueueBus DequeueAsync<TMessage, TMetadata>(Queues.Queue<TMessage, TMetadata> queue, Func<TMessage, TMetadata, Task> action) where TMessage : class, new() where TMetadata : class, new()
        => Listen(queue.Name, (message, metadata) => action(JsonConvert.DeserializeObject<TMessage>(message), JsonConvert.DeserializeObject<TMetadata>(metadata)));

    /// <summary>The progress of a message of this bus; null for an id it never gave.</summary>
    public ValueTask<QueueMessageProgress> GetProgress(Guid queueMessageId) => ValueTask.FromResult(progress.GetValueOrDefault(queueMessageId));

    private static string Key(Guid extensionId, string queue) => $"{extensionId}/{queue}";

    private async ValueTask<Guid> Enqueue(Guid extensionId, string queue, object message, object metadata)
    {
        var item = (Guid.NewGuid(), JsonConvert.SerializeObject(message), JsonConvert.SerializeObject(metadata));
        SetStatus(item.Item1, QueueMessageStatus.Queued);
        queued.GetOrAdd(Key(extensionId, queue), _ => new()).Add(item);
        foreach (var listener in listeners.GetOrAdd(Key(extensionId, queue), _ => new()).ToList())
            await Handle(listener, item);
        return item.Item1;
    }

    private IQueueBus Listen(string queue, Func<string, string, Task> listener)
    {
        listeners.GetOrAdd(Key(currentExtensionId, queue), _ => new()).Add(listener);
        foreach (var item in queued.GetOrAdd(Key(currentExtensionId, queue), _ => new()).ToList())
            Handle(listener, item).GetAwaiter().GetResult();
        return this;
    }

    /// <summary>Hands the message to the listener; a listener that throws marks it Failed.</summary>
    private async Task Handle(Func<string, string, Task> listener, (Guid Id, string Message, string Metadata) item)
    {
        SetStatus(item.Id, QueueMessageStatus.Processing);
        try
        {
            await listener(item.Message, item.Metadata);
            SetStatus(item.Id, QueueMessageStatus.Completed);
        }
        catch (Exception)
        {
            SetStatus(item.Id, QueueMessageStatus.Failed);
        }
    }

    private void SetStatus(Guid id, QueueMessageStatus status) => progress[id] = new QueueMessageProgress { Status = status };
}
