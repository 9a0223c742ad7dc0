using Calrara.Fx.Models.Queries;
using System.Globalization;

namespace Calrara.Fx.Queries.ValueTypes;

/// <summary>
/// Stores date values as ISO 8601 round-trip text ("o"); text is read with the invariant culture.
/// </summary>
public class DateTimeQueryFilterValueHandler : BaseQueryFilterValueHandler
{
    /// <summary>
    /// Creates a handler that writes into the given filter of the given property.
    /// </summary>
    public DateTimeQueryFilterValueHandler(string internalName, QueryFilter queryFilter, IList<string> specialPropertyNames)
        : base(internalName, queryFilter, specialPropertyNames)
    {
    }

    /// <inheritdoc/>
    protected override object ConvertValue(object value) => (value switch
    {
        DateTimeOffset dateTimeOffset => dateTimeOffset,
        DateTime dateTime => new DateTimeOffset(dateTime),
        _ => DateTimeOffset.Parse(value.ToString(), CultureInfo.InvariantCulture)
    }).ToString("o", CultureInfo.InvariantCulture);
}
