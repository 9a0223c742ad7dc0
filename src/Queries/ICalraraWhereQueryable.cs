/*
 * Stage reached after Where: AndWhere and OrWhere each add another filter built by a configure
 * function and return this stage for chaining.
 */
using Calrara.Fx.Models.Queries;
using System;

namespace Calrara.Fx.Queries
{
    public interface ICalraraWhereQueryable<TQuery> : ICalraraQuery<TQuery>
        where TQuery : ItemQuery
    {
        ICalraraWhereQueryable<TQuery> AndWhere(Func<IFilterExpression, IFilterLogicalExpression> configure);
        ICalraraWhereQueryable<TQuery> OrWhere(Func<IFilterExpression, IFilterLogicalExpression> configure);
    }
}
