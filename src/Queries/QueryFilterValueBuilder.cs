/*
 * Completes a filter condition by choosing its operator and values. Each comparison goes through
 * AddFilterValue, which asks the resolver for a handler matching the property info, passes it the
 * operator and the values as an array, and returns a logical builder on the same filter so that
 * further And/Or conditions nest under it. IsNull, IsNotNull, IsTrue and IsFalse are shorthands
 * over Equal and NotEqual.
 */
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Queries.Models;

namespace Calrara.Fx.Queries;

internal class QueryFilterValueBuilder : IFilterValueExpression
{
    private QueryFilter QueryFilter { get; }
    protected IQueryFilterResolver QueryFilterResolver { get; }
    private QueryPropertyInfo QueryPropertyInfo { get; }

    public QueryFilterValueBuilder(QueryFilter queryFilter, IQueryFilterResolver queryFilterResolver, QueryPropertyInfo queryPropertyInfo)
    {
        QueryFilter = queryFilter;
        this.QueryFilterResolver = queryFilterResolver;
        QueryPropertyInfo = queryPropertyInfo;
    }

    public IFilterLogicalExpression Equal(object value)
    {
        return AddFilterValue(FilterOperator.Equal, value);
    }

    public IFilterLogicalExpression NotEqual(object value)
    {
        return AddFilterValue(FilterOperator.NotEqual, value);
    }

    public IFilterLogicalExpression LessThan(object value)
    {
        return AddFilterValue(FilterOperator.LessThan, value);
    }

    public IFilterLogicalExpression GreaterThan(object value)
    {
        return AddFilterValue(FilterOperator.GreaterThan, value);
    }

    public IFilterLogicalExpression LessOrEqual(object value)
    {
        return AddFilterValue(FilterOperator.LessOrEqual, value);
    }

    public IFilterLogicalExpression GreaterOrEqual(object value)
    {
        return AddFilterValue(FilterOperator.GreaterOrEqual, value);
    }

    public IFilterLogicalExpression In<T>(params T[] values)
    {
        // The caller's array is passed through as the values array itself rather than wrapped in
        // another array.
        return AddFilterValue(FilterOperator.In, values);
    }

    public IFilterLogicalExpression Like(string value)
    {
        return AddFilterValue(FilterOperator.Like, value);
    }

    public IFilterLogicalExpression IsNull()
    {
        // The explicit array gives the handler one null element rather than a null values array.
        return AddFilterValue(FilterOperator.Equal, new object[] { null });
    }

    public IFilterLogicalExpression IsNotNull()
    {
        return AddFilterValue(FilterOperator.NotEqual, new object[] { null });
    }

    public IFilterLogicalExpression IsTrue()
    {
        return AddFilterValue(FilterOperator.Equal, true);
    }

    public IFilterLogicalExpression IsFalse()
    {
        return AddFilterValue(FilterOperator.Equal, false);
    }

    public IFilterLogicalExpression BitwiseAnd(int value)
    {
        return AddFilterValue(FilterOperator.BitwiseAnd, value);
    }

    public IFilterLogicalExpression BitwiseNotAnd(int value)
    {
        return AddFilterValue(FilterOperator.BitwiseNotAnd, value);
    }

    public IFilterValueExpression RawQuery()
    {
        // Flags the property info held by this builder so the resolver picks the base handler; it
        // only takes effect if called before the comparison method.
        this.QueryPropertyInfo.UseBaseQuery = true;
        return this;
    }

    private IFilterLogicalExpression AddFilterValue<T>(FilterOperator operatorValue, params T[] values)
    {
        // A new handler is requested on each call, so the flag and the filter state at this moment
        // decide which handler is used.
        this.QueryFilterResolver.GetFilterValueHandler(QueryPropertyInfo, QueryFilter).HandleFilterValue(operatorValue, values);
        return new QueryFilterLogicalBuilder(QueryFilter, this.QueryFilterResolver);
    }
}
