namespace Calrara.Fx.Models.Queries
{
    /// <summary>
    /// One sort key of a query.
    /// </summary>
    public class QueryOrder
    {
        /// <summary>
        /// The column name to sort by.
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// Sorts from the highest value down when true.
        /// </summary>
        public bool Descending { get; set; }
    }
}
