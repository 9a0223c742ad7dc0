using Calrara.Fx.Models.Queries;

namespace Calrara.Fx.Queries
{
    /// <summary>
    /// Query context that holds exactly one query builder.
    /// </summary>
    public interface ICalraraSingleQueryContext<TQuery, TResult> : ICalraraQueryContext<TResult> where TQuery : ItemQuery
    {
        /// <summary>
        /// Builder used to shape the single query before GetResultAsync is called.
        /// </summary>
        ICalraraQueryable<TQuery> Builder { get; }

        //the first query builder in the context    
    }
}
