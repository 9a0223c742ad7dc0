// Stand-in route of the cloud API's system e-mail (api/email): no mail leaves this machine; each
// message is kept and logged.
using Calrara.Fx.Models.SystemEmail;

namespace CalraraStubs.Server;

public static class EmailRoutes
{
    public static void Map(WebApplication app)
    {
        var state = app.Services.GetRequiredService<PlatformState>();

        app.MapPost("api/email/send", async (HttpRequest request) =>
        {
            var message = await StandInServer.BodyAsync<EmailMessage>(request);
            state.SentEmails.Enqueue(message);
            app.Logger.LogInformation("E-mail to {To}: {Subject}", string.Join(", ", message.To), message.Subject);
            return StandInServer.Ok();
        });
    }
}
