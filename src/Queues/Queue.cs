namespace Calrara.Fx.Queues
{
    /// <summary>
    /// A named queue that carries messages of one type.
    /// </summary>
    public class Queue<TMessage> where TMessage : class, new()
    {
        public Queue(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The queue's name.
        /// </summary>
        public string Name { get; }
    }

    /// <summary>
    /// A named queue whose messages carry metadata too.
    /// </summary>
    public class Queue<TMessage, TMetadata> where TMessage : class, new() where TMetadata : class, new()
    {
        public Queue(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The queue's name.
        /// </summary>
        public string Name { get; }
    }
}
