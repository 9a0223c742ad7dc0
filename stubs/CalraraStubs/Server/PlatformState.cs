// Stand-in for the platform's storage: what the stand-in server's routes keep, in memory.
using System.Collections.Concurrent;
using Calrara.Fx.Models.SystemEmail;
using Calrara.Fx.Models.Tags;

namespace CalraraStubs.Server;

public class PlatformState
{
    public ConcurrentDictionary<string, Tag> Tags { get; } = new(StringComparer.OrdinalIgnoreCase);

    public ConcurrentQueue<EmailMessage> SentEmails { get; } = new();
}
