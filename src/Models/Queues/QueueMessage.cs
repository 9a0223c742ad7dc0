namespace Calrara.Fx.Models.Queues
{
    /// <summary>
    /// A message on a platform queue.
    /// </summary>
    public class QueueMessage
    {
    }

    /// <summary>
    /// How far the handling of a queue message has come.
    /// </summary>
    public class QueueMessageProgress
    {
    }
}
