/*
 * Starts one filter condition: it resolves a property name through the shared resolver, writes the
 * resulting filter column name onto the filter it was given, and returns a value builder bound to
 * that same filter and property info, so the comparison chosen next applies to this filter.
 */
using System;
using System.Linq.Expressions;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Queries.Models;
using Calrara.Fx.Utilities;

namespace Calrara.Fx.Queries;

internal class QueryFilterBuilder : IFilterExpression
{
    private QueryFilter QueryFilter { get; }
    protected IQueryFilterResolver QueryFilterResolver { get; }

    public QueryFilterBuilder(QueryFilter queryFilter, IQueryFilterResolver queryFilterResolver)
    {
        QueryFilter = queryFilter;
        this.QueryFilterResolver = queryFilterResolver;
    }

    public IFilterValueExpression Property(string internalName)
    {
        QueryPropertyInfo propertyInfo = this.QueryFilterResolver.GetPropertyInfo(internalName);
        QueryFilter.PropertyName = propertyInfo.FilterColumnName;

        return new QueryFilterValueBuilder(QueryFilter, this.QueryFilterResolver, propertyInfo);
    }

    /// <summary>
    /// Same as the string overload, except that the name is the text ExpressionUtils derives from
    /// the lambda.
    /// </summary>
    public IFilterValueExpression Property<TItem>(Expression<Func<TItem, object>> expression)
    {
        string internalName = ExpressionUtils.GetExpressionText(expression);

        QueryPropertyInfo propertyInfo = this.QueryFilterResolver.GetPropertyInfo(internalName);
        QueryFilter.PropertyName = propertyInfo.FilterColumnName;

        return new QueryFilterValueBuilder(QueryFilter, this.QueryFilterResolver, propertyInfo);
    }
}
