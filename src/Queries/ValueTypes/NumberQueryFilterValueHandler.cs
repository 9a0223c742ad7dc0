using Calrara.Fx.Models.Queries;
using System.Globalization;

namespace Calrara.Fx.Queries.ValueTypes;

/// <summary>
/// Stores number values as whole numbers (long).
/// </summary>
public class NumberQueryFilterValueHandler : BaseQueryFilterValueHandler
{
    /// <summary>
    /// Creates a handler that writes into the given filter of the given property.
    /// </summary>
    public NumberQueryFilterValueHandler(string internalName, QueryFilter queryFilter, IList<string> specialPropertyNames)
        : base(internalName, queryFilter, specialPropertyNames)
    {
    }

    /// <inheritdoc/>
    protected override object ConvertValue(object value) => Convert.ToInt64(value, CultureInfo.InvariantCulture);
}
