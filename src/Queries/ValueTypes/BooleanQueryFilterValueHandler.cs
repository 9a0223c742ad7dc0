using Calrara.Fx.Models.Queries;
using System.Globalization;

namespace Calrara.Fx.Queries.ValueTypes;

/// <summary>
/// Stores yes/no values as booleans.
/// </summary>
public class BooleanQueryFilterValueHandler : BaseQueryFilterValueHandler
{
    /// <summary>
    /// Creates a handler that writes into the given filter of the given property.
    /// </summary>
    public BooleanQueryFilterValueHandler(string internalName, QueryFilter queryFilter, IList<string> specialPropertyNames)
        : base(internalName, queryFilter, specialPropertyNames)
    {
    }

    /// <inheritdoc/>
    protected override object ConvertValue(object value) => Convert.ToBoolean(value, CultureInfo.InvariantCulture);
}
