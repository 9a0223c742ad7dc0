/*
 * Declares the client-side contract for queue messages, reached as
 * HttpContract.QueueService.Interface; every call answers with an ApiResponse, carrying the
 * created message, the message or its progress where one is returned.
 */
using System;
using System.Threading.Tasks;
using Calrara.Fx.Models.Queues;
using Calrara.Fx.Models.Shared;

namespace Calrara.Fx.Queues
{
    public sealed class HttpContract
    {
        private HttpContract() { }

        public class QueueService
        {
            public QueueService() { }

            /// <summary>
            /// Client-side contract of the queue message routes.
            /// </summary>
            public interface Interface
            {
                ValueTask<ApiResponse<QueueMessage>> CreateQueueMessageAsync(QueueMessage queueMessage);

                /// <summary>
                /// Answers with a bare ApiResponse that has no payload, unlike the other three
                /// calls.
                /// </summary>
                ValueTask<ApiResponse> UpdateQueueMessageProgressAsync(Guid id, QueueMessageProgress progress);

                ValueTask<ApiResponse<QueueMessage>> GetQueueMessageAsync(Guid id);

                ValueTask<ApiResponse<QueueMessageProgress>> GetQueueMessageProgressAsync(Guid id);
            }
        }
    }
}
