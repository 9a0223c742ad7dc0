// Stand-in routes of the platform's audit log (api/logs): the tenant's settings and the entries
// kept, each given the next id.
using Calrara.Fx.Models.AuditLogs;

namespace CalraraStubs.Server;

public static class AuditLogRoutes
{
    public static void Map(WebApplication app)
    {
        var data = app.Services.GetRequiredService<ServiceData>();
        var lastId = 0;
        AuditLog Keep(AuditLog log)
        {
            log.Id = Interlocked.Increment(ref lastId);
            data.AuditLogs.Enqueue(log);
            return log;
        }

        app.MapGet("api/logs/settings", () => StandInServer.Ok(data.AuditLogSettings));

        app.MapPost("api/logs/log", async (HttpRequest request) => StandInServer.Ok(Keep(await StandInServer.BodyAsync<AuditLog>(request))));

        app.MapPost("api/logs/addLogs", async (HttpRequest request) =>
            StandInServer.Ok((await StandInServer.BodyAsync<List<AuditLog>>(request)).Select(Keep).ToList()));
    }
}
