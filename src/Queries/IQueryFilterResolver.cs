using Calrara.Fx.Models.Queries;
using Calrara.Fx.Queries.Models;
using Calrara.Fx.Queries.ValueTypes;

namespace Calrara.Fx.Queries;

/// <summary>
/// Encapsulates query property resolving and provides functions to handle given query filters and values.
/// </summary>
public interface IQueryFilterResolver
{
    /// <summary>
    /// Returns the property info for the given property name.
    /// </summary>
    /// <param name="propertyName">The property name to return the property info for.</param>
    QueryPropertyInfo GetPropertyInfo(string propertyName);
    
    /// <summary>
    /// Returns the respective specific value type handler instance from the given property info.
    /// </summary>
    /// <param name="propertyInfo">The property info to use for determining value type handler.</param>
    /// <param name="queryFilter">The query filter to use for determining value type handler.</param>
    /// <returns>The query filter value handler.</returns>
    IQueryFilterValueHandler GetFilterValueHandler(QueryPropertyInfo propertyInfo, QueryFilter queryFilter);
}
