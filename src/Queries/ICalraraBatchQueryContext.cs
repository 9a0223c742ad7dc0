/*
 * Query context for a batch: AddQuery returns a queryable builder, Queries exposes the batch's
 * queries, and the inherited GetResultAsync yields one TResult.
 */
using Calrara.Fx.Models.Queries;
using System.Collections.Generic;

namespace Calrara.Fx.Queries
{
    public interface ICalraraBatchQueryContext<TQuery, TResult>: ICalraraQueryContext<TResult> where TQuery : ItemQuery
    {
        IEnumerable<TQuery> Queries { get;  }
        ICalraraQueryable<TQuery> AddQuery();
    }
}
