using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Queries.ValueTypes;

/// <summary>
/// Stores taxonomy values as term ids (Guid).
/// </summary>
public class TaxonomyQueryFilterValueHandler : BaseQueryFilterValueHandler
{
    /// <summary>
    /// Creates a handler that writes into the given filter of the given property.
    /// </summary>
    public TaxonomyQueryFilterValueHandler(string internalName, QueryFilter queryFilter, IList<string> specialPropertyNames)
        : base(internalName, queryFilter, specialPropertyNames)
    {
    }

    /// <inheritdoc/>
    protected override object ConvertValue(object value) => value as Guid? ?? Guid.Parse(value.ToString());
}
