using System.Threading.Tasks;

namespace Calrara.Fx.Queries
{
    /// <summary>
    /// Gets the result of an <see cref="ICalraraQuery{TQuery}"/>.
    /// </summary>
    /// <typeparam name="TResult">The type of the query result.</typeparam>
    public interface ICalraraQueryContext<TResult>
    {
        /// <summary>
        /// Returns the <see cref="TResult"/> of this query.
        /// </summary>
        /// <returns>The result.</returns>
        ValueTask<TResult> GetResultAsync();
    }
}
