// Stand-in for the platform's storage of one kind of property (enterprise or targeting
// properties): each is active, removed (since a time) or terminated, and both of the last two
// can be restored.
using System.Collections.Concurrent;

namespace CalraraStubs.Server;

public class StoredProperties<T> where T : class
{
    private readonly Func<T, Guid> idOf;
    private readonly ConcurrentDictionary<Guid, (T Property, DateTime? Removed, bool Terminated)> items = new();

    public StoredProperties(Func<T, Guid> idOf)
    {
        this.idOf = idOf;
    }

    /// <summary>The properties neither removed nor terminated.</summary>
    public IEnumerable<T> Active => items.Values.Where(i => i.Removed == null && !i.Terminated).Select(i => i.Property);

    /// <summary>The removed (not terminated) properties, those removed after <paramref name="since"/> when given.</summary>
    public IEnumerable<T> RemovedSince(DateTime? since) => items.Values.Where(i => i.Removed > (since ?? DateTime.MinValue) && !i.Terminated).Select(i => i.Property);

    /// <summary>The active property with the id, or null.</summary>
    public T Get(Guid id) => Active.FirstOrDefault(p => idOf(p) == id);

    /// <summary>Stores the property as active, in place of any with its id.</summary>
    public T Put(T property)
    {
        items[idOf(property)] = (property, null, false);
        return property;
    }

    /// <summary>Replaces the active property with the same id; null when there is none.</summary>
    public T Update(T property) => Get(idOf(property)) == null ? null : Put(property);

    /// <summary>The removed property, or null when the id is unknown.</summary>
    public T Remove(Guid id) => Set(id, _ => (DateTime.UtcNow, false));

    /// <summary>The terminated property, or null when the id is unknown.</summary>
    public T Terminate(Guid id) => Set(id, item => (item.Removed, true));

    /// <summary>The property made active again, or null when the id is unknown.</summary>
    public T Restore(Guid id) => Set(id, _ => (null, false));

    /// <summary>The property in the envelope (or an empty envelope), or 404 when it is null because the id is unknown.</summary>
    public static IResult OkOrNotFound(T property, Guid id, bool withData = true) =>
        property == null ? Results.NotFound($"No property {id}") : withData ? StandInServer.Ok(property) : StandInServer.Ok();

    private T Set(Guid id, Func<(T Property, DateTime? Removed, bool Terminated), (DateTime? Removed, bool Terminated)> change)
    {
        if (!items.TryGetValue(id, out var item))
            return null;
        var (removed, terminated) = change(item);
        items[id] = (item.Property, removed, terminated);
        return item.Property;
    }
}
