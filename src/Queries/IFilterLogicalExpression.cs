/*
 * Joins further conditions onto a filter with And or Or, returning itself so joins chain.
 */
using System;

namespace Calrara.Fx.Queries
{
    public interface IFilterLogicalExpression
    {
        IFilterLogicalExpression And(Action<IFilterExpression> configure);
        IFilterLogicalExpression Or(Action<IFilterExpression> configure);
    }
}
