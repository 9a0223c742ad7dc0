/*
 * Starts a filter condition by naming a property, either by internal name or through a lambda.
 */
using System;
using System.Linq.Expressions;

namespace Calrara.Fx.Queries
{
    public interface IFilterExpression
    {
        IFilterValueExpression Property(string internalName);
        IFilterValueExpression Property<TItem>(Expression<Func<TItem, object>> expression);
    }
}
