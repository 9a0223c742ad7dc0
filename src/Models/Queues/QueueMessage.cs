using System;

namespace Calrara.Fx.Models.Queues
{
    /// <summary>
    /// A message on a platform queue.
    /// </summary>
    public class QueueMessage
    {
        /// <summary>
        /// The message's id, given by the platform when empty.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// The message itself, as JSON text.
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// How far the handling of a queue message has come.
    /// </summary>
    public class QueueMessageProgress
    {
        /// <summary>
        /// Where the message stands.
        /// </summary>
        public QueueMessageStatus Status { get; set; }
    }

    /// <summary>
    /// The stages of handling a queue message.
    /// </summary>
    public enum QueueMessageStatus
    {
        Queued,
        Processing,
        Completed,
        Failed
    }
}
