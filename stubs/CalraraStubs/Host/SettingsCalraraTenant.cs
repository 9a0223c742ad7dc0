// Stand-in for the host's deployment registry: the extensions and platform services are read
// from settings (section "CalraraStubs") instead of the platform's deployment data.
using Calrara.Fx.Models.Deployments;
using Calrara.Fx.Tenant;
using Microsoft.Extensions.Options;

namespace CalraraStubs.Host;

public class SettingsCalraraExtensions : ICalraraExtensions
{
    public SettingsCalraraExtensions(IOptions<StandInSettings> settings)
    {
        Current = new CalraraExtension { ExtensionId = settings.Value.ExtensionId };
        All = new List<CalraraExtension> { Current };
    }

    public CalraraExtension Current { get; }
    public IList<CalraraExtension> All { get; }
}

public class SettingsCalraraServices : ICalraraServices
{
    private readonly List<StandInServiceDefinition> services;

    public SettingsCalraraServices(IOptions<StandInSettings> settings)
    {
        services = settings.Value.Services;
        All = services.Cast<ICalraraServiceDefinition>().ToList();
    }

    public ICalraraServiceDefinition Current => All.FirstOrDefault();
    public IList<ICalraraServiceDefinition> All { get; }
    public IList<ICalraraServiceDefinition> GetByExtension(CalraraExtension extension) => services.Where(s => s.ExtensionId == extension.ExtensionId).ToList<ICalraraServiceDefinition>();
    public ICalraraServiceDefinition GetById(Guid calraraServiceId) => All.First(s => s.Id == calraraServiceId);
}
