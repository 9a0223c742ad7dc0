using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Queries.ValueTypes;

/// <summary>
/// Encapsulates the implementation logic for handling all the supported operators and handling values for specific query filter value types.
/// </summary>
public interface IQueryFilterValueHandler
{
    /// <summary>
    /// Handles given filter operator and values by applying implementation logic in concreted value type class defined logic
    /// </summary>
    void HandleFilterValue<T>(FilterOperator operatorValue, params T[] values);
}
