// Stand-in routes of translation (api/translation): no translation service can be reached here,
// so each text comes back marked with the target language, e.g. "[nb-NO] Hello".
using Calrara.Fx.Models.Translation;

namespace CalraraStubs.Server;

public static class TranslationRoutes
{
    public static void Map(WebApplication app)
    {
        app.MapPost("api/translation/translate", async (HttpRequest request) =>
        {
            var translation = await StandInServer.BodyAsync<TranslationRequest>(request);
            return StandInServer.Ok(translation.ToLanguages.Select(language => new TranslationResult
            {
                Language = language,
                Texts = translation.Texts.Select(text => $"[{language}] {text}").ToList()
            }).ToList());
        });

        app.MapGet("api/translation/settings", (HttpRequest request) =>
            StandInServer.Ok(new TranslatorProviderSettings { Endpoint = $"{request.Scheme}://{request.Host}/api/translation/translate" }));
    }
}
