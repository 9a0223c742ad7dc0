namespace Calrara.Fx.Models.Messaging
{
    /// <summary>
    /// A named topic on the message bus that carries messages of one type.
    /// </summary>
    public class Topic<TMessage> where TMessage : class, new()
    {
        public Topic(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The topic's name; publishers and subscribers of the same name meet.
        /// </summary>
        public string Name { get; }
    }

    /// <summary>
    /// A named topic whose messages carry metadata too.
    /// </summary>
    public class Topic<TMessage, TMetadata> where TMessage : class, new() where TMetadata : class, new()
    {
        public Topic(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The topic's name; publishers and subscribers of the same name meet.
        /// </summary>
        public string Name { get; }
    }

    /// <summary>
    /// Handed out by a subscription and given back to unsubscribe.
    /// </summary>
    public class SubscriptionToken
    {
    }

    /// <summary>
    /// Settings a publisher adds to a message.
    /// </summary>
    public class MessageSettings
    {
    }
}
