// Stand-in for a host's own start code: gives the library's start the stand-in host parts of this
// folder as its required implementations, with their settings from the "CalraraStubs" section.
using Calrara.Fx.HostConfiguration;
using Calrara.Fx.HostConfiguration.ConfiguredImplementations;
using Calrara.Fx.Models.AppSettings;
using Calrara.Fx.Models.Identities.PropertyBag;
using CalraraStubs.Server;
using Microsoft.Extensions.Options;

namespace CalraraStubs.Host;

public static class StandInHost
{
    public static Action<IFxDefaultRequiredImplementations> Default(IConfiguration configuration) => defaults =>
    {
        defaults.AddService(services => services.Configure<StandInSettings>(configuration.GetSection("CalraraStubs")));
        defaults.AddService(services => services.AddSingleton(_ => InMemoryPropertyBagRepository<UserPropertyBagModel>.PerUser()));
        defaults.AddCalraraExtensionsImplementation<SettingsCalraraExtensions>().AddCalraraServicesImplementation<SettingsCalraraServices>();
    };

    public static readonly Action<IFxAuthenticationRequiredImplementations> Authentication = authentication => authentication.AddUserTokenProvider<StandInUserTokenProvider>();

    public static readonly Action<IFxAuthenticationOptionalImplementations> SignIn = authentication =>
        authentication.AddAuthService(sp => new StandInAuthService(StandInData.Load(sp.GetRequiredService<IOptions<StandInSettings>>().Value.DataFile), sp.GetRequiredService<IOptions<CalraraAppSettings>>().Value.CalraraSecuritySettings));

    public static readonly Action<IFxServiceBusRequiredImplementations> ServiceBus = bus =>
        bus.AddMessageBus<InMemoryMessageBus>().AddMessageBusFactory<InMemoryMessageBusFactory>().AddQueueBus<InMemoryQueueBus>();

    public static Action<ICalraraFxRequiredImplementations> Required(IConfiguration configuration) => required => required
        .AddFxDefault(Default(configuration))
        .AddFxAuthentication(Authentication, SignIn)
        .AddFxServiceBus(ServiceBus);
}
