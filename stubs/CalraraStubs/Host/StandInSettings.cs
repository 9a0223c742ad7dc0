// Stand-in: the settings of the host parts below, bound from the "CalraraStubs" section.
using Calrara.Fx.Models.Deployments;

namespace CalraraStubs.Host;

public class StandInSettings
{
    /// <summary>The id of the extension this host runs as.</summary>
    public Guid ExtensionId { get; set; }

    /// <summary>The platform services and their URLs.</summary>
    public List<StandInServiceDefinition> Services { get; set; } = new();

    /// <summary>The passphrase user tokens are encrypted with; the server uses the same.</summary>
    public string TokenPassphrase { get; set; }

    /// <summary>The seed file of clients and users.</summary>
    public string DataFile { get; set; } = "standin-data.json";

    /// <summary>The seed file of the identity directory: provider data, groups, dynamic groups, anonymous identities.</summary>
    public string IdentitiesFile { get; set; } = "standin-identities.json";
}

public class StandInServiceDefinition : ICalraraServiceDefinition
{
    public Guid Id { get; set; }
    public string Url { get; set; }

    /// <summary>The extension that deploys the service; none for the platform's own services.</summary>
    public Guid? ExtensionId { get; set; }
}
