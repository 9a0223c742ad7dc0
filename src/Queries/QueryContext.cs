/*
 * Holds one or more query builders and passes their queries to a function supplied by the caller,
 * which produces the result. A constructor picks either a single-query function, which receives
 * only the first builder's query, or a batch function, which receives every query as a list.
 * Builders come either from a supplied builder factory or from a query factory plus a resolver;
 * AddQuery creates one, stores it and returns it for configuring. GetResultAsync throws unless at
 * least one query has been added.
 */
using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Queries;

public class QueryContext<TQuery, TResult> : ICalraraSingleQueryContext<TQuery, TResult>, ICalraraQueryContext<TResult>, ICalraraBatchQueryContext<TQuery, TResult> where TQuery : ItemQuery
{
    protected Func<TQuery, ValueTask<TResult>>? GetSingleResultFunc { get; }
    protected Func<List<TQuery>, ValueTask<TResult>>? GetBatchResultFunc { get; }
    protected Func<ICalraraQueryable<TQuery>>? CreateBuilderFunc { get; }
    protected Func<TQuery>? CreateQueryFunc { get; }
    protected IQueryFilterResolver? QueryFilterResolver { get; }
    /// <summary>
    /// A new exception is created on each read, so each throw gets its own instance.
    /// </summary>
    protected Exception InvalidParamException { get => new Exception("Required params cannot be null."); }
    protected List<ICalraraQueryable<TQuery>> QueryBuilders { get; } = new();

    /// <summary>
    /// Lazy projection: each enumeration reflects the builders added up to that point.
    /// </summary>
    public IEnumerable<TQuery> Queries
    {
        get
        {
            return QueryBuilders.Select(x => x.Query);
        }
    }

    /// <summary>
    /// The first builder added, or null when none has been added.
    /// </summary>
    public ICalraraQueryable<TQuery> Builder
    {
        get
        {
            return QueryBuilders.FirstOrDefault()!;
        }
    }

    #region Constructors
    /// <summary>
    /// The two single-result constructors call AddQuery themselves, so Builder can be used right
    /// away.
    /// </summary>
    public QueryContext(Func<TQuery, ValueTask<TResult>> getSingleResultFunc, Func<TQuery> createQueryFunc, IQueryFilterResolver queryFilterResolver)
    {
        if (getSingleResultFunc == null || createQueryFunc == null || queryFilterResolver == null)
            throw InvalidParamException;

        GetSingleResultFunc = getSingleResultFunc;
        CreateQueryFunc = createQueryFunc;
        QueryFilterResolver = queryFilterResolver;

        AddQuery();
    }

    public QueryContext(Func<TQuery, ValueTask<TResult>> getSingleResultFunc, Func<ICalraraQueryable<TQuery>> createBuilderFunc)
    {
        if (getSingleResultFunc == null || createBuilderFunc == null)
            throw InvalidParamException;

        GetSingleResultFunc = getSingleResultFunc;
        CreateBuilderFunc = createBuilderFunc;

        AddQuery();
    }

    /// <summary>
    /// No AddQuery here: a batch context starts empty, and GetResultAsync throws until AddQuery has
    /// been called.
    /// </summary>
    public QueryContext(Func<List<TQuery>, ValueTask<TResult>> getBatchResultFunc, Func<TQuery> createQueryFunc, IQueryFilterResolver queryFilterResolver)
    {
        if (getBatchResultFunc == null || createQueryFunc == null || queryFilterResolver == null)
            throw InvalidParamException;

        GetBatchResultFunc = getBatchResultFunc;
        CreateQueryFunc = createQueryFunc;
        QueryFilterResolver = queryFilterResolver;
    }

    public QueryContext(Func<List<TQuery>, ValueTask<TResult>> getBatchResultFunc, Func<ICalraraQueryable<TQuery>> createBuilderFunc)
    {
        if (getBatchResultFunc == null || createBuilderFunc == null)
            throw InvalidParamException;

        GetBatchResultFunc = getBatchResultFunc;
        CreateBuilderFunc = createBuilderFunc;
    }
    #endregion

    /// <summary>
    /// CreateBuilderFunc wins when it is set; otherwise CreateQueryFunc and QueryFilterResolver,
    /// which the other constructors check for null, build a QueryBuilder.
    /// </summary>
    public ICalraraQueryable<TQuery> AddQuery()
    {
        ICalraraQueryable<TQuery>? queryBuilder;

        if (CreateBuilderFunc != null)
        {
            queryBuilder = CreateBuilderFunc();
        }
        else
        {
            queryBuilder = new QueryBuilder<TQuery>(CreateQueryFunc!(), QueryFilterResolver!);
        }

        QueryBuilders.Add(queryBuilder);

        return queryBuilder;
    }

    public virtual async ValueTask<TResult> GetResultAsync()
    {
        if (!QueryBuilders.Any())
        {
            throw new Exception("No query is specified.");
        }

        // The batch function takes precedence; with a single-result function, queries after the
        // first are ignored, so three AddQuery calls still send only the first query.
        if (GetBatchResultFunc != null)
        {
            return await GetBatchResultFunc(Queries.ToList());
        }
        else if (GetSingleResultFunc != null)
        {
            return await GetSingleResultFunc(Builder.Query);
        }

        return default!;
    }
}

/// <summary>
/// Passes a builder factory that makes a non-generic QueryBuilder, so each added query starts with
/// an empty OrderBy list and all of them share the given resolver.
/// </summary>
public class QueryContext<TResult> : QueryContext<ItemQuery, TResult>
{
    public QueryContext(Func<ItemQuery, ValueTask<TResult>> getSingleResultFunc, IQueryFilterResolver queryFilterResolver)
        : base(getSingleResultFunc, () => new QueryBuilder(queryFilterResolver))
    {

    }

    public QueryContext(Func<List<ItemQuery>, ValueTask<TResult>> getBatchResultFunc, IQueryFilterResolver queryFilterResolver)
        : base(getBatchResultFunc, () => new QueryBuilder(queryFilterResolver))
    {

    }
}
