/*
 * Builds an ItemQuery through a fluent chain: each call writes into the one Query object and
 * returns the same builder under a narrower interface, so filters, ordering, paging and the total
 * flag build up on one instance. Property names and lambda selectors are turned into filter column
 * names by the shared IQueryFilterResolver before they are stored. Among the filter calls, Where
 * must come first, because it creates the root filter that AndWhere and OrWhere add their groups
 * to. The finished query can be read back as Query or serialized to JSON by ToString.
 */
using System.Linq.Expressions;
using Newtonsoft.Json;
using Calrara.Fx.Models.Queries;
using Calrara.Fx.Queries.Models;
using Calrara.Fx.Utilities;

namespace Calrara.Fx.Queries;

public class QueryBuilder<TQuery> : ICalraraQueryable<TQuery>, ICalraraQuery<TQuery>, ICalraraWhereQueryable<TQuery> where TQuery : ItemQuery
{
    protected IQueryFilterResolver QueryFilterResolver { get; }
    public TQuery Query { get; }

    public QueryBuilder(TQuery query, IQueryFilterResolver queryFilterResolver)
    {
        Query = query;
        QueryFilterResolver = queryFilterResolver;
    }

    public override string? ToString()
    {
        if (Query == null)
            return null;

        return JsonConvert.SerializeObject(Query);
    }

    /// <summary>
    /// Replaces Query.Filters with a new root, so filters from any earlier Where, AndWhere or
    /// OrWhere call are dropped; a null configure leaves an empty root.
    /// </summary>
    public ICalraraWhereQueryable<TQuery> Where(Func<IFilterExpression, IFilterLogicalExpression>? configure)
    {
        Query.Filters = new QueryFilter();

        if (configure is not null)
            configure(new QueryFilterBuilder(Query.Filters, QueryFilterResolver));

        return this;
    }

    /// <summary>
    /// Appends a new AND group to the root's Filters list and gives only that group to configure;
    /// Query.Filters must already be set, as Where does.
    /// </summary>
    public ICalraraWhereQueryable<TQuery> AndWhere(Func<IFilterExpression, IFilterLogicalExpression>? configure)
    {
        var newQueryFilter = new QueryFilter { LogicalOperator = FilterLogicalOperator.AND };
        Query.Filters.Filters!.Add(newQueryFilter);

        if (configure is not null)
            configure(new QueryFilterBuilder(newQueryFilter, QueryFilterResolver));

        return this;
    }

    /// <summary>
    /// Works like AndWhere, but the appended group carries OR.
    /// </summary>
    public ICalraraWhereQueryable<TQuery> OrWhere(Func<IFilterExpression, IFilterLogicalExpression>? configure)
    {
        var newQueryFilter = new QueryFilter { LogicalOperator = FilterLogicalOperator.OR };
        Query.Filters.Filters!.Add(newQueryFilter);

        if (configure is not null)
            configure(new QueryFilterBuilder(newQueryFilter, QueryFilterResolver));

        return this;
    }

    public ICalraraQuery<TQuery> IncludeTotal()
    {
        Query.IncludeTotal = true;

        return this;
    }

    /// <summary>
    /// Each call appends, so OrderBy("A") followed by OrderByDescending("B") leaves two entries in
    /// that order; Query.OrderBy must already exist, which the ItemQuery builder below provides.
    /// </summary>
    public ICalraraQuery<TQuery> OrderBy(string propertyName)
    {
        var property = QueryFilterResolver.GetPropertyInfo(propertyName)!;

        Query.OrderBy.Add(new QueryOrder
        {
            PropertyName = property.FilterColumnName
        });

        return this;
    }

    public ICalraraQuery<TQuery> OrderBy<TItem>(Expression<Func<TItem, object>> expression)
    {
        // The selector is reduced to text by ExpressionUtils and then resolved the same way as the
        // string overload.
        var expressionText = ExpressionUtils.GetExpressionText(expression);
        var property = QueryFilterResolver.GetPropertyInfo(expressionText!)!;

        Query.OrderBy.Add(new QueryOrder
        {
            PropertyName = property.FilterColumnName
        });

        return this;
    }

    public ICalraraQuery<TQuery> OrderByDescending<TItem>(Expression<Func<TItem, object>> expression)
    {
        var expressionText = ExpressionUtils.GetExpressionText(expression);
        var property = QueryFilterResolver.GetPropertyInfo(expressionText!)!;

        Query.OrderBy.Add(new QueryOrder
        {
            PropertyName = property.FilterColumnName,
            Descending = true
        });

        return this;
    }

    public ICalraraQuery<TQuery> OrderByDescending(string propertyName)
    {
        var property = QueryFilterResolver.GetPropertyInfo(propertyName)!;

        Query.OrderBy.Add(new QueryOrder
        {
            PropertyName = property.FilterColumnName,
            Descending = true
        });

        return this;
    }

    /// <summary>
    /// Take and Skip overwrite the stored value, so the last call wins.
    /// </summary>
    public ICalraraQuery<TQuery> Take(int itemLimit)
    {
        Query.ItemLimit = itemLimit;
        return this;
    }

    public ICalraraQuery<TQuery> Skip(int skip)
    {
        Query.Skip = skip;
        return this;
    }

}

/// <summary>
/// Starts from a new ItemQuery whose OrderBy list is created here, so the ordering methods have a
/// list to add to.
/// </summary>
public class QueryBuilder : QueryBuilder<ItemQuery>
{
    public QueryBuilder(IQueryFilterResolver queryFilterResolver) : base(new ItemQuery
    {
        OrderBy = new List<QueryOrder>()
    }, queryFilterResolver)
    {

    }
}
