// Stand-in routes of the platform's tags (api/tags).
using Calrara.Fx.Models.Tags;

namespace CalraraStubs.Server;

public static class TagRoutes
{
    public static void Map(WebApplication app)
    {
        var state = app.Services.GetRequiredService<PlatformState>();

        // Creates the names that are missing and returns every named tag.
        app.MapPost("api/tags/ensure", async (HttpRequest request) =>
        {
            var names = await StandInServer.BodyAsync<List<string>>(request);
            return StandInServer.Ok(names.Select(name => state.Tags.GetOrAdd(name, _ => new Tag { Id = Guid.NewGuid(), Name = name })).ToList());
        });

        // Tags whose name holds the given text, ignoring case; pages only when pageSize > 0.
        app.MapGet("api/tags/find", (string name, int? pageNumber, int? pageSize) =>
        {
            var found = state.Tags.Values.Where(t => string.IsNullOrEmpty(name) || t.Name.Contains(name, StringComparison.OrdinalIgnoreCase)).OrderBy(t => t.Name);
            return StandInServer.Ok(pageSize > 0 ? found.Skip(((pageNumber ?? 1) - 1) * pageSize.Value).Take(pageSize.Value).ToList() : found.ToList());
        });

        app.MapPost("api/tags/remove", async (HttpRequest request) =>
        {
            foreach (var name in await StandInServer.BodyAsync<List<string>>(request))
                state.Tags.TryRemove(name, out _);
            return StandInServer.Ok();
        });
    }
}
