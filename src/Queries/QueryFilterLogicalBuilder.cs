/*
 * Adds nested conditions to a filter: And and Or each append a new child filter tagged with that
 * logical operator, then let the caller configure the child through a fresh QueryFilterBuilder.
 */
using System;
using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Queries;

internal class QueryFilterLogicalBuilder : IFilterLogicalExpression
{
    private QueryFilter QueryFilter { get; }
    protected IQueryFilterResolver QueryFilterResolver { get; }

    public QueryFilterLogicalBuilder(QueryFilter queryFilter, IQueryFilterResolver queryFilterResolver)
    {
        QueryFilter = queryFilter;
        this.QueryFilterResolver = queryFilterResolver;
    }

    public IFilterLogicalExpression And(Action<IFilterExpression> configure)
    {
        QueryFilter filter = new() { LogicalOperator = FilterLogicalOperator.And };
        // The child is appended before configure runs, and the method returns this, so chained
        // And/Or calls add siblings under the same parent.
        QueryFilter.Filters.Add(filter);
        configure(new QueryFilterBuilder(filter, this.QueryFilterResolver));
        return this;
    }

    public IFilterLogicalExpression Or(Action<IFilterExpression> configure)
    {
        QueryFilter filter = new() { LogicalOperator = FilterLogicalOperator.Or };
        QueryFilter.Filters.Add(filter);
        configure(new QueryFilterBuilder(filter, this.QueryFilterResolver));
        return this;
    }
}
