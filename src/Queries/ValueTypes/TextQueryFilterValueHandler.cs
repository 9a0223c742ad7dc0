using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Queries.ValueTypes;

/// <summary>
/// Stores text and multilingual text values as strings.
/// </summary>
public class TextQueryFilterValueHandler : BaseQueryFilterValueHandler
{
    /// <summary>
    /// Creates a handler that writes into the given filter of the given property.
    /// </summary>
    public TextQueryFilterValueHandler(string internalName, QueryFilter queryFilter, IList<string> specialPropertyNames)
        : base(internalName, queryFilter, specialPropertyNames)
    {
    }

    /// <inheritdoc/>
    protected override object ConvertValue(object value) => value.ToString();
}
