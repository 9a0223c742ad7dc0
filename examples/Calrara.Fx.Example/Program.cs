// Does a host's part against the stand-in server (start it first, see README), then calls a few
// services and prints what comes back.
using Calrara.Fx.HostConfiguration;
using Calrara.Fx.Models.Security;
using Calrara.Fx.Models.SystemEmail;
using Calrara.Fx.Models.Translation;
using Calrara.Fx.SystemEmail;
using Calrara.Fx.Tags;
using Calrara.Fx.Translation;
using Calrara.Fx.Users;
using CalraraStubs.Host;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

// The configuration built here is handed to StandInHost.Required, and what that returns is given
// to AddCalraraFx before any service collection is built.
var configuration = new ConfigurationBuilder().DoCalraraConfigurations().DoCalraraFinalBuildOfConfigurations().Build();
CalraraNetStandardConfiguration.Instance.AddCalraraFx(StandInHost.Required(configuration));
var provider = new ServiceCollection().DoCalraraServiceConfigurations().BuildServiceProvider();
// Awaited before the scope below is created, so every startup singleton is instantiated before the
// services this example calls are resolved.
await provider.GetRequiredService<IStartupSingletons>().InstantiateAllAsync(provider);

using var scope = provider.CreateScope();
// The token is applied to this scope's user context, and every service below is resolved from the
// same scope.
await scope.ServiceProvider.GetRequiredService<IUserContextHandler>().ApplyUserCredentialAsync(new CalraraToken { TokenKey = "ada-token-key" });

var tags = scope.ServiceProvider.GetRequiredService<ITagsService>();
var ensured = await tags.EnsureAsync(new List<string> { "example-news", "example-events" });
Console.WriteLine("Ensured: " + string.Join(", ", ensured.Select(t => $"{t.Name} ({t.Id})")));
// FindAsync is given part of a name. The same search runs again after the removal, so the two
// printed lists can be compared.
Console.WriteLine("Found 'example': " + string.Join(", ", (await tags.FindAsync("example")).Select(t => t.Name)));
await tags.RemoveAsync(new List<string> { "example-events" });
Console.WriteLine("After removing example-events: " + string.Join(", ", (await tags.FindAsync("example")).Select(t => t.Name)));

await scope.ServiceProvider.GetRequiredService<ISystemEmailService>().SendAsync(new EmailMessage { To = { "ada@example.test" }, Subject = "Hello", Body = "Sent by the example" });
Console.WriteLine("E-mail sent");

// One request carries one text and two target languages. Each result item carries its language and
// its texts, which are printed joined by a bar.
var translations = await scope.ServiceProvider.GetRequiredService<ITranslatorTextService>().TranslateAsync(new TranslationRequest { Texts = { "Good morning" }, ToLanguages = { "nb-NO", "sv-SE" } });
foreach (var translation in translations)
    Console.WriteLine($"Translated to {translation.Language}: {string.Join(" | ", translation.Texts)}");
