// Stand-in for the host's storage of property bags (ICalraraPropertyBagRepository): one bag's
// values kept in memory, one value per model name; a repository per user for the user bags.
using System.Collections.Concurrent;
using Calrara.Fx.Models.Identities;
using Calrara.Fx.Models.Settings;
using Calrara.Fx.ServicePropertyBag;

namespace CalraraStubs.Host;

public class InMemoryPropertyBagRepository<T> : ICalraraPropertyBagRepository<T> where T : ICalraraNamedModel
{
    private readonly ConcurrentDictionary<string, T> values = new();
    private readonly string attachmentPoint;

    public InMemoryPropertyBagRepository(string attachmentPoint)
    {
        this.attachmentPoint = attachmentPoint;
    }

    /// <summary>A repository per user, made when the user's bag is first wanted.</summary>
    public static Func<UserIdentity, ICalraraPropertyBagRepository<T>> PerUser()
    {
        var bags = new ConcurrentDictionary<UserIdentity, InMemoryPropertyBagRepository<T>>();
        return user => bags.GetOrAdd(user, u => new InMemoryPropertyBagRepository<T>(u.ToString()));
    }

    public ValueTask<IList<T>> AddOrUpdateAsync(IList<T> properties)
    {
        foreach (var property in properties)
            values[property.Name] = property;
        return ValueTask.FromResult(properties);
    }

    public ValueTask<IList<T>> GetAllValuesAsync() => ValueTask.FromResult<IList<T>>(values.Values.ToList());

    public Task RemoveCalraraServiceValuesAsync(Guid calraraServiceId) => RemoveValuesAsync(values.Values.Where(v => v.CalraraServiceId == calraraServiceId).ToList());

    public Task RemoveValuesAsync(IList<T> propertiesToRemove)
    {
        foreach (var property in propertiesToRemove)
            values.TryRemove(property.Name, out _);
        return Task.CompletedTask;
    }

    public Task RemoveAllValuesAsync()
    {
        values.Clear();
        return Task.CompletedTask;
    }

    public string GetAttachmentPointCacheKey() => attachmentPoint;
}
