/*
 * Comparison step of a filter: each operator method supplies the value side for the chosen
 * property and returns a logical expression for joining more conditions.
 */
namespace Calrara.Fx.Queries
{
    public interface IFilterValueExpression
    {
        IFilterLogicalExpression Equal(object value);
        IFilterLogicalExpression NotEqual(object value);
        IFilterLogicalExpression LessThan(object value);
        IFilterLogicalExpression GreaterThan(object value);
        IFilterLogicalExpression LessOrEqual(object value);
        IFilterLogicalExpression GreaterOrEqual(object value);
        IFilterLogicalExpression In<T>(params T[] values);
        IFilterLogicalExpression Like(string value);
        IFilterLogicalExpression IsNull();
        IFilterLogicalExpression IsNotNull();
        IFilterLogicalExpression IsTrue();
        IFilterLogicalExpression IsFalse();
        IFilterLogicalExpression BitwiseAnd(int value);
        /// <summary>
        /// Returns a value expression again rather than a logical one, so a comparison operator
        /// must still follow.
        /// </summary>
        IFilterValueExpression RawQuery();
    }
}
