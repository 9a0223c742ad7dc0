// Stand-in for the platform's stored clients and users: the seed file (standin-data.json), kept
// in memory.
using Newtonsoft.Json;

namespace CalraraStubs.Server;

public class StandInData
{
    public List<StandInClient> Clients { get; set; } = new();
    public List<StandInUser> Users { get; set; } = new();

    /// <summary>Reads the seed file, relative to the program's folder unless rooted.</summary>
    public static StandInData Load(string dataFile)
    {
        return JsonConvert.DeserializeObject<StandInData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, dataFile)));
    }
}

public class StandInClient
{
    public Guid ClientId { get; set; }
    public string ClientSecret { get; set; }

    /// <summary>The extension the client runs as; its roles are those whose bindings the client changes.</summary>
    public Guid? ExtensionId { get; set; }
}

public class StandInUser
{
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string TokenKey { get; set; }

    /// <summary>The user's profile properties by name (department, country, ...), read by the routes that filter users.</summary>
    public Dictionary<string, object> Properties { get; set; } = new(StringComparer.OrdinalIgnoreCase);
}
