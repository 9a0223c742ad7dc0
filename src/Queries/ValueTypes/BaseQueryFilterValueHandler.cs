using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Queries.ValueTypes;

/// <summary>
/// Writes the operator and the values into the query filter; the values are converted one by one
/// through <see cref="ConvertValue"/>, which passes them on unchanged here. Null values stay null.
/// </summary>
public class BaseQueryFilterValueHandler : IQueryFilterValueHandler
{
    /// <summary>
    /// The property's internal name.
    /// </summary>
    protected string InternalName { get; }

    /// <summary>
    /// The filter the operator and values are written into.
    /// </summary>
    protected QueryFilter QueryFilter { get; }

    /// <summary>
    /// The special property names of the resolver.
    /// </summary>
    protected IList<string> SpecialPropertyNames { get; }

    /// <summary>
    /// Creates a handler that writes into the given filter of the given property.
    /// </summary>
    public BaseQueryFilterValueHandler(string internalName, QueryFilter queryFilter, IList<string> specialPropertyNames)
    {
        InternalName = internalName;
        QueryFilter = queryFilter;
        SpecialPropertyNames = specialPropertyNames;
    }

    /// <inheritdoc/>
    public virtual void HandleFilterValue<T>(FilterOperator operatorValue, params T[] values)
    {
        QueryFilter.Operator = operatorValue;
        QueryFilter.PropertyValues = values.Select(value => value is null ? null : ConvertValue(value)).ToList();
    }

    /// <summary>
    /// Converts one value that is not null into the form stored in the filter.
    /// </summary>
    protected virtual object ConvertValue(object value) => value;
}
