/*
 * Wraps a configured HTTP client in a private client that maps each queue operation to a path
 * under api/queues/messages, and the outer service unwraps the ApiResponse envelopes it returns.
 * JSON request bodies go through System.Net.Http.Json, and each response passes through
 * ValidateAsync, together with the calling method's name, before its envelope is returned.
 * Progress is written and read at the same progress sub-path.
 */
using System.Net.Http.Json;
using Calrara.Fx.Http.Preconfigured.HttpClients;
using Calrara.Fx.Http.Preconfigured.HttpClients.Calrara;
using Calrara.Fx.Models.Queues;
using Calrara.Fx.Models.Shared;

namespace Calrara.Fx.Queues;

/// <summary>
/// Implements IQueueService by calling the remote queue service over HTTP and returning only the
/// Data payload of each response envelope.
/// </summary>
internal class QueueServiceOverHttp : IQueueService
{
    /// <summary>
    /// Created once in the constructor and reused for every call.
    /// </summary>
    QueueServiceHttpClient QueueHttpClient { get; }

    public QueueServiceOverHttp(IConfiguredHttpClient<CalraraServiceApi> calraraHttpClient)
    {
        QueueHttpClient = new QueueServiceHttpClient(calraraHttpClient);
    }

    public async ValueTask<QueueMessage?> CreateQueueMessageAsync(QueueMessage queueMessage)
    {
        // Returns the envelope's Data, so a response with no Data yields null here instead of an
        // exception.
        return (await QueueHttpClient.CreateQueueMessageAsync(queueMessage)).Data;
    }

    public async ValueTask<QueueMessage?> GetQueueMessageAsync(Guid id)
    {
        return (await QueueHttpClient.GetQueueMessageAsync(id)).Data;
    }

    public async ValueTask UpdateQueueMessageProgressAsync(Guid id, QueueMessageProgress status)
    {
        // The returned envelope is awaited and then discarded; the caller gets nothing back.
        await QueueHttpClient.UpdateQueueMessageProgressAsync(id, status);
    }

    public async ValueTask<QueueMessageProgress?> GetQueueMessageProgressAsync(Guid id)
    {
        return (await QueueHttpClient.GetQueueMessageProgressAsync(id)).Data;
    }

    #region Nested Types
    /// <summary>
    /// Implements the HTTP contract interface and returns whole envelopes, leaving the unwrapping
    /// to the outer class.
    /// </summary>
    private class QueueServiceHttpClient : HttpContract.QueueService.Interface
    {
        private IConfiguredHttpClient<CalraraServiceApi> CalraraHttpClient { get; }

        public QueueServiceHttpClient(IConfiguredHttpClient<CalraraServiceApi> calraraHttpClient)
        {
            CalraraHttpClient = calraraHttpClient;
        }

        public async ValueTask<ApiResponse<QueueMessage>> CreateQueueMessageAsync(QueueMessage queueMessage)
        {
            var response = await CalraraHttpClient.PostAsJsonAsync("api/queues/messages", queueMessage);
            // ValidateAsync receives the expected envelope type and this method's name.
            return await response.ValidateAsync<ApiResponse<QueueMessage>>(nameof(CreateQueueMessageAsync));
        }

        public async ValueTask<ApiResponse> UpdateQueueMessageProgressAsync(Guid id, QueueMessageProgress progress)
        {
            // Guid.ToString() gives the hyphenated 36-character form, so the path becomes
            // api/queues/messages/ followed by 32 hex digits grouped 8-4-4-4-12 and then
            // /progress.
            var httpPath = "api/queues/messages/{id}/progress".Replace("{id}", id.ToString());
            // Posted as JSON to the same path that GetQueueMessageProgressAsync reads from.
            var response = await CalraraHttpClient.PostAsJsonAsync(httpPath, progress);
            return await response.ValidateAsync<ApiResponse>(nameof(UpdateQueueMessageProgressAsync));
        }

        public async ValueTask<ApiResponse<QueueMessage>> GetQueueMessageAsync(Guid id)
        {
            var httpPath = "api/queues/messages/{id}".Replace("{id}", id.ToString());
            // A plain GET with no body; the id is formatted the same way as in the progress path.
            var response = await CalraraHttpClient.GetAsync(httpPath);
            return await response.ValidateAsync<ApiResponse<QueueMessage>>(nameof(GetQueueMessageAsync));
        }

        public async ValueTask<ApiResponse<QueueMessageProgress>> GetQueueMessageProgressAsync(Guid id)
        {
            var httpPath = "api/queues/messages/{id}/progress".Replace("{id}", id.ToString());
            var response = await CalraraHttpClient.GetAsync(httpPath);
            return await response.ValidateAsync<ApiResponse<QueueMessageProgress>>(nameof(GetQueueMessageProgressAsync));
        }
    }
    #endregion
}
