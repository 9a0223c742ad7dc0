// Stand-in for the platform's identity directory: the seed file (standin-identities.json) of the
// users' provider data, groups with nested groups and owners, dynamic groups with their rules and
// anonymous identities, kept in memory. Users themselves (name, e-mail, properties) are those of
// standin-data.json, joined by id.
using Calrara.Fx.Models.Identities;
using Newtonsoft.Json;

namespace CalraraStubs.Server;

public class StandInIdentities
{
    public List<StandInIdentityUser> Users { get; set; } = new();
    public List<StandInGroup> Groups { get; set; } = new();
    public List<StandInDynamicGroup> DynamicGroups { get; set; } = new();
    public List<StandInAnonymousIdentity> AnonymousIdentities { get; set; } = new();

    /// <summary>Reads the seed file, relative to the program's folder unless rooted.</summary>
    public static StandInIdentities Load(string identitiesFile)
    {
        return JsonConvert.DeserializeObject<StandInIdentities>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, identitiesFile)));
    }
}

/// <summary>How the identity provider knows a user of standin-data.json.</summary>
public class StandInIdentityUser
{
    public Guid Id { get; set; }
    public Guid ProviderId { get; set; }
    public string ProviderIdentity { get; set; }
    /// <summary>The username (UPN).</summary>
    public string UniqueName { get; set; }
    public bool IsExternal { get; set; }
    /// <summary>Login names the user had before.</summary>
    public List<string> OldIdentifiers { get; set; } = new();
}

public class StandInGroup
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public Guid ProviderId { get; set; }
    public Guid GroupTypeId { get; set; }
    public string ProviderIdentity { get; set; }
    public string Mail { get; set; }
    /// <summary>Direct members: users and groups.</summary>
    public List<Identity> Members { get; set; } = new();
    /// <summary>The ids of the users who own the group.</summary>
    public List<Guid> Owners { get; set; } = new();
}

public class StandInDynamicGroup
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public DynamicGroupRuleSet RuleSet { get; set; }
}

public class StandInAnonymousIdentity
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public Dictionary<string, object> Properties { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}
