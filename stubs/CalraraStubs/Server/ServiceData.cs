// Stand-in for the platform's storage of audit logs, enterprise properties, queue messages and
// targeting properties: seeded from standin-services.json, kept in memory.
using System.Collections.Concurrent;
using Calrara.Fx.Models.AuditLogs;
using Calrara.Fx.Models.EnterpriseProperties;
using Calrara.Fx.Models.PropertyArchives;
using Calrara.Fx.Models.Queues;
using Calrara.Fx.Models.TargetingProperties;
using Newtonsoft.Json;

namespace CalraraStubs.Server;

public class ServiceData
{
    public const string DataFile = "standin-services.json";

    public AuditLogSettings AuditLogSettings { get; set; }
    public ConcurrentQueue<AuditLog> AuditLogs { get; } = new();

    public ConcurrentDictionary<Guid, EnterprisePropertyDataType> DataTypes { get; } = new();
    public StoredProperties<EnterprisePropertyDefinition> EnterpriseProperties { get; } = new(p => p.Id);
    public ConcurrentQueue<PropertyArchive> PropertyArchives { get; } = new();

    public ConcurrentDictionary<Guid, QueueMessage> QueueMessages { get; } = new();
    public ConcurrentDictionary<Guid, QueueMessageProgress> QueueProgress { get; } = new();

    public StoredProperties<TargetingProperty<TargetingPropertyData>> TargetingProperties { get; } = new(p => p.Id);

    /// <summary>Reads the seed file next to the program.</summary>
    public static ServiceData Load()
    {
        var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, DataFile)));
        var data = new ServiceData { AuditLogSettings = seed.AuditLogSettings };
        seed.EnterprisePropertyDataTypes.ForEach(t => data.DataTypes[t.Id] = t);
        seed.EnterpriseProperties.ForEach(p => data.EnterpriseProperties.Put(p));
        seed.TargetingProperties.ForEach(p => data.TargetingProperties.Put(p));
        return data;
    }

    private class Seed
    {
        public AuditLogSettings AuditLogSettings { get; set; }
        public List<EnterprisePropertyDataType> EnterprisePropertyDataTypes { get; set; }
        public List<EnterprisePropertyDefinition> EnterpriseProperties { get; set; }
        public List<TargetingProperty<TargetingPropertyData>> TargetingProperties { get; set; }
    }
}
