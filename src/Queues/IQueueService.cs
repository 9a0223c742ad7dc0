using Calrara.Fx.Models.Queues;
using System;
using System.Threading.Tasks;

namespace Calrara.Fx.Queues
{
    /// <summary>
    /// Stores queue messages and their progress, keyed by the message id.
    /// </summary>
    public interface IQueueService
    {
        /// <summary>
        /// Creates a new queue message. Usually called by the sending side of a queue.
        /// </summary>
        /// <param name="queueMessage">The <see cref="QueueMessage"/> message to create.</param>
        ValueTask<QueueMessage> CreateQueueMessageAsync(QueueMessage queueMessage);

        /// <summary>
        /// Get the <see cref="QueueMessage"/> object with the given id.
        /// </summary>
        /// <param name="id">The <see cref="QueueMessage"/> id.</param>
        ValueTask<QueueMessage> GetQueueMessageAsync(Guid id);

        /// <summary>
        /// Updates the <see cref="QueueMessageStatus"/> for a <see cref="QueueMessage"/> with the given id.
        /// </summary>
        /// <param name="id">The id of the <see cref="QueueMessage"/>to update.</param>
        /// <param name="status">The <see cref="QueueMessageProgress"/> to set on the queue message.</param>
        /// <returns>None</returns>
        ValueTask UpdateQueueMessageProgressAsync(Guid id, QueueMessageProgress status);

        /// <summary>
        /// Get the <see cref="QueueMessageStatus"/> for a <see cref="QueueMessage"/> with the given id.
        /// </summary>
        /// <param name="id">The <see cref="QueueMessage"/> id to check status for.</param>
        /// <returns>A <see cref="QueueMessageStatus"/> object with the status of the sent message.</returns>
        ValueTask<QueueMessageProgress> GetQueueMessageProgressAsync(Guid id);
    }
}
