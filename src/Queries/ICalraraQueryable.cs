/*
 * Where takes a filter-configuring function and moves the builder into its where stage for further
 * clauses.
 */
using Calrara.Fx.Models.Queries;
using System;

namespace Calrara.Fx.Queries
{
    public interface ICalraraQueryable<TQuery> : ICalraraQuery<TQuery>
        where TQuery : ItemQuery
    {
        ICalraraWhereQueryable<TQuery> Where(Func<IFilterExpression, IFilterLogicalExpression> configure);
    }
}
