// Stand-in for the platform server that the library calls over HTTP: a minimal API on Kestrel
// (bind it to 127.0.0.1 with --urls), in memory, seeded from standin-data.json,
// standin-identities.json, standin-security.json and standin-services.json. It checks the
// ClientId / ClientSecret headers against the seed's clients (401 otherwise) and knows the
// current user from the user-token header (401 for a token it can't read).
using Calrara.Fx.Http.Preconfigured.HttpRequestConfigurations;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.Shared;
using CalraraStubs.Host;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace CalraraStubs.Server;

public static class StandInServer
{
    /// <summary>Builds the server; settings come from standin.json next to the program and the arguments.</summary>
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "standin.json"), optional: true).AddCommandLine(args);
        builder.Services.Configure<StandInSettings>(builder.Configuration.GetSection("CalraraStubs"));
        builder.Services.AddSingleton(sp => StandInData.Load(sp.GetRequiredService<IOptions<StandInSettings>>().Value.DataFile));
        builder.Services.AddSingleton<StandInAuthService>();
        builder.Services.AddSingleton<StandInUserTokenProvider>();
        builder.Services.AddSingleton<PlatformState>();
        builder.Services.AddSingleton(_ => ServiceData.Load());
        builder.Services.AddSingleton(sp => StandInIdentities.Load(sp.GetRequiredService<IOptions<StandInSettings>>().Value.IdentitiesFile));

        var app = builder.Build();
        app.Use(AuthenticateAsync);
        TagRoutes.Map(app);
        EmailRoutes.Map(app);
        TranslationRoutes.Map(app);
        AuditLogRoutes.Map(app);
        EnterprisePropertyRoutes.Map(app);
        QueueRoutes.Map(app);
        TargetingPropertyRoutes.Map(app);
        IdentityRoutes.Map(app);
        SecurityRoutes.Map(app);
        return app;
    }

    /// <summary>The user whose token came with the request, or null for an app-only call.</summary>
    public static UserIdentity CurrentUser(HttpContext context) => context.Items[nameof(CurrentUser)] as UserIdentity;

    public static IResult Ok() => Json(new ApiResponse());

    public static IResult Ok<T>(T data) => Json(new ApiResponse<T> { Data = data });

    public static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value), "application/json");

    public static async Task<T> BodyAsync<T>(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body);
        return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
    }

    private static async Task AuthenticateAsync(HttpContext context, Func<Task> next)
    {
        var auth = context.RequestServices.GetRequiredService<StandInAuthService>();
        Guid.TryParse(context.Request.Headers["ClientId"], out var clientId);
        var app = await auth.AuthenticateWithAppContextAsync(clientId, context.Request.Headers["ClientSecret"]);
        var userToken = context.Request.Headers[IncludeUserCredentials.UserTokenHeaderName].ToString();
        if (app is AuthValidationSuccessResult && userToken.Length > 0)
        {
            app = await auth.AuthenticateWithTokenKeyAsync(TokenKeyOf(context, userToken));
            context.Items[nameof(CurrentUser)] = (app as AuthValidationSuccessResult)?.Identity;
        }

        if (app is not AuthValidationSuccessResult)
        {
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return;
        }
        await next();
    }

    /// <summary>The token key the user token carries; null when it can't be decrypted.</summary>
    private static string TokenKeyOf(HttpContext context, string userToken)
    {
        try
        {
            return context.RequestServices.GetRequiredService<StandInUserTokenProvider>().GetDecryptedToken(userToken)?.TokenKey;
        }
        catch (Exception e) when (e is FormatException or CryptographicException or JsonException)
        {
            return null;
        }
    }
}
