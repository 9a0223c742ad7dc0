// Stand-in routes of the platform's queue messages (api/queues/messages) and their progress.
using Calrara.Fx.Models.Queues;

namespace CalraraStubs.Server;

public static class QueueRoutes
{
    public static void Map(WebApplication app)
    {
        var data = app.Services.GetRequiredService<ServiceData>();

        app.MapPost("api/queues/messages", async (HttpRequest request) =>
        {
            var message = await StandInServer.BodyAsync<QueueMessage>(request);
            if (message.Id == Guid.Empty)
                message.Id = Guid.NewGuid();
            data.QueueMessages[message.Id] = message;
            return StandInServer.Ok(message);
        });

        // Null data for an unknown message or one without progress yet.
        app.MapGet("api/queues/messages/{id:guid}", (Guid id) => StandInServer.Ok(data.QueueMessages.GetValueOrDefault(id)));
        app.MapGet("api/queues/messages/{id:guid}/progress", (Guid id) => StandInServer.Ok(data.QueueProgress.GetValueOrDefault(id)));

        app.MapPost("api/queues/messages/{id:guid}/progress", async (Guid id, HttpRequest request) =>
        {
            if (!data.QueueMessages.ContainsKey(id))
                return Results.NotFound($"No queue message {id}");
            data.QueueProgress[id] = await StandInServer.BodyAsync<QueueMessageProgress>(request);
            return StandInServer.Ok();
        });
    }
}
