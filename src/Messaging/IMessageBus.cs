using Calrara.Fx.Models.Messaging;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Messaging
{
    /// <summary>
    /// Publish and subscribe bus where every subscriber on a topic receives every message published
    /// to it, unlike a queue.
    /// </summary>
    public interface IMessageBus 
    {
        /// <summary>
        /// Listen for message. This will trigger for every message published
        /// on the topic, by every service and client.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="topic">Topic configuration to listen for messages with.</param>
        /// <param name="action">Function to execute when message received.</param>
        /// <returns><see cref="SubscriptionToken"/> to be kept and used when unsubscribing.</returns>
        ValueTask<SubscriptionToken> SubscribeAsync<TMessage>(Topic<TMessage> topic, Func<TMessage, Task> action) where TMessage : class, new();

        /// <summary>
        /// Listen for message. This will trigger for every message published
        /// on the topic, by every service and client.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <typeparam name="TMetadata">Type of metadata.</typeparam>
        /// <param name="topic">Topic configuration to listen for messages with.</param>
        /// <param name="action">Function to execute when message received.</param>
        /// <returns><see cref="SubscriptionToken"/> to be kept and used when unsubscribing.</returns>
        ValueTask<SubscriptionToken> SubscribeAsync<TMessage, TMetadata>(Topic<TMessage, TMetadata> topic, Func<TMessage, TMetadata, Task> action) where TMessage : class, new() where TMetadata : class, new();

        /// <summary>
        /// Listen for message once and unsubscrube immediately.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="topic">Topic configuration to listen for messages with.</param>
        /// <param name="action">Function to execute when message received.</param>
        /// <returns><see cref="SubscriptionToken"/> to be kept and used when unsubscribing.</returns>
        ValueTask<SubscriptionToken> SubscribeOnceAsync<TMessage>(Topic<TMessage> topic, Func<TMessage, Task> action) where TMessage : class, new();


        /// <summary>
        /// Listen for message once and unsubscrube immediately.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <typeparam name="TMetadata">Type of metadata.</typeparam>
        /// <param name="topic">Topic configuration to listen for messages with.</param>
        /// <param name="action">Function to execute when message received.</param>
        /// <returns><see cref="SubscriptionToken"/> to be kept and used when unsubscribing.</returns>
        ValueTask<SubscriptionToken> SubscribeOnceAsync<TMessage, TMetadata>(Topic<TMessage, TMetadata> topic, Func<TMessage, TMetadata, Task> action) where TMessage : class, new() where TMetadata : class, new();

        /// <summary>
        /// Publish a message.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <param name="topic">Topic configuration to identify message with.</param>
        /// <param name="message">Message to publish.</param>
        /// <param name="messageSettings">MessageSettings configuration to be added to the message.</param>
        Task PublishAsync<TMessage>(Topic<TMessage> topic, TMessage message, MessageSettings messageSettings = null) where TMessage : class, new();

        /// <summary>
        /// Publish a message.
        /// </summary>
        /// <typeparam name="TMessage">Type of message.</typeparam>
        /// <typeparam name="TMetadata">Type of metadata.</typeparam>
        /// <param name="topic">Topic configuration to identify message with.</param>
        /// <param name="message">Message to publish.</param>
        /// <param name="metadata">Metadata to be added to the message.</param>
        /// <param name="messageSettings">MessageSettings configuration to be added to the message.</param>
        Task PublishAsync<TMessage, TMetadata>(Topic<TMessage, TMetadata> topic, TMessage message, TMetadata metadata, MessageSettings messageSettings = null) where TMessage : class, new() where TMetadata : class, new();

        /// <summary>
        /// Unsubscribe an event. Should be called when no more messages are needed. E.g. when component/service is unloaded/shutdown.
        /// </summary>
        /// <param name="token">Token given when subscribing.</param>
        void Unsubscribe(SubscriptionToken token);

        /// <summary>
        /// Publish a message to the heartbeat topic.
        /// </summary>
        Task PublishHeartbeat();
    }

    /// <summary>
    /// Creates message buses bound to a topic, either from environment configuration or from an
    /// explicit connection string.
    /// </summary>
    public interface IMessageBusFactory
    {
        /// <summary>
        /// Create message bus using environment variables
        /// </summary>
        /// <param name="topic">The topic to create the message bus from</param>
        IMessageBus Create(string topic);

        /// <summary>
        /// Creates a message bus using a specific connection string
        /// </summary>
        /// <param name="connectionString">Specific connection string use when creating the service bus</param>
        /// <param name="topic">The topic to create the message bus from</param>
        IMessageBus Create(string connectionString, string topic);
    }
}
