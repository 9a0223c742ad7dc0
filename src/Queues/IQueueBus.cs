using Calrara.Fx.Models.Messaging;
using Calrara.Fx.Models.Queues;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Queues
{
    /// <summary>
    /// Queue bus; the overloads differ by whether they carry metadata and an extension id, and all
    /// return the id of the queued message.
    /// </summary>
    public interface IQueueBus
    {
        /// <summary>
        /// Enqueue a message.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="queue">Queue to enqueue message on.</param>
        /// <param name="message">Message to send.</param>
        /// <param name="messageSettings">MessageSettings configuration to be added to the message.</param>
        /// <returns>Id of queue message</returns>
        ValueTask<Guid> EnqueueAsync<TMessage>(Queue<TMessage> queue, TMessage message, MessageSettings messageSettings = null) where TMessage : class, new();

        /// <summary>
        /// Enqueue a message.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <typeparam name="TMetadata">Type of metadata.</typeparam>
        /// <param name="queue">Queue to enqueue message on.</param>
        /// <param name="message">Message to send.</param>
        /// <param name="metadata">Metadata to be added to the message.</param>
        /// <param name="messageSettings">MessageSettings configuration to be added to the message.</param>
        /// <returns>Id of queue message</returns>
        ValueTask<Guid> EnqueueAsync<TMessage, TMetadata>(Queue<TMessage, TMetadata> queue, TMessage message, TMetadata metadata, MessageSettings messageSettings = null) where TMessage : class, new() where TMetadata : class, new();


        /// <summary>
        /// Enqueue a message.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="queue">Queue to enqueue message on.</param>
        /// <param name="message">Message to send.</param>
        /// <param name="extensionId">Id of the extension for whcih this message is queue</param>
        /// <param name="messageSettings">MessageSettings configuration to be added to the message.</param>
        /// <returns>Id of queue message</returns>
        ValueTask<Guid> EnqueueAsync<TMessage>(Queue<TMessage> queue, TMessage message, Guid extensionId, MessageSettings messageSettings = null) where TMessage : class, new();

        /// <summary>
        /// Enqueue a message.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <typeparam name="TMetadata">Type of metadata.</typeparam>
        /// <param name="queue">Queue to enqueue message on.</param>
        /// <param name="message">Message to send.</param>
        /// <param name="metadata">Metadata to be added to the message.</param>
        /// <param name="extensionId">Id of the extension for whcih this message is queue</param>
        /// <param name="messageSettings">MessageSettings configuration to be added to the message.</param>
        /// <returns>Id of queue message</returns>
        ValueTask<Guid> EnqueueAsync<TMessage, TMetadata>(Queue<TMessage, TMetadata> queue, TMessage message, TMetadata metadata, Guid extensionId, MessageSettings messageSettings = null) where TMessage : class, new() where TMetadata : class, new();

        /// <summary>
        /// Dequeue message(s). Every service listening to the queue will be able to read the same message.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="queue">Queue to dequeue message from.</param>
        /// <param name="action">Function to execute when message received.</param>
        IQueueBus DequeueAsync<TMessage>(Queue<TMessage> queue, Func<TMessage, Task> action) where TMessage : class, new();

        /// <summary>
        /// Dequeue message(s). Every service listening to the queue will be able to read the same message.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <typeparam name="TMetadata">Type of metadata.</typeparam>
        /// <param name="queue">Queue to dequeue message from.</param>
        /// <param name="action">Function to execute when message received.</param>
        IQueueBus DequeueAsync<TMessage, TMetadata>(Queue<TMessage, TMetadata> queue, Func<TMessage, TMetadata, Task> action) where TMessage : class, new() where TMetadata : class, new();

        /// <summary>
        /// Get the progress for queue messages.
        /// </summary>
        /// <param name="queueMessageId">Id of the queue message to check progress for.</param>
        ValueTask<QueueMessageProgress> GetProgress(Guid queueMessageId);
    }
}
