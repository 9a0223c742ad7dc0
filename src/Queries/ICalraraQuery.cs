/*
 * Common fluent surface of a query builder. The total, ordering and paging calls each return the
 * builder so they chain, and Query exposes the underlying query object.
 */
using Calrara.Fx.Models.Queries;
using System;
using System.Linq.Expressions;

namespace Calrara.Fx.Queries
{
    public interface ICalraraQuery<TQuery>
    {        
        TQuery Query { get; }
        string ToString();

        ICalraraQuery<TQuery> IncludeTotal();

        ICalraraQuery<TQuery> OrderBy(string propertyName);
        /// <summary>
        /// This overload names the sort property through a lambda on the item type, such as x =&gt;
        /// x.Title, instead of a string.
        /// </summary>
        ICalraraQuery<TQuery> OrderBy<TItem>(Expression<Func<TItem, object>> expression);
        ICalraraQuery<TQuery> OrderByDescending(string propertyName);
        ICalraraQuery<TQuery> OrderByDescending<TItem>(Expression<Func<TItem, object>> expression);

        ICalraraQuery<TQuery> Take(int itemLimit);
        ICalraraQuery<TQuery> Skip(int skip);
    }
}
