namespace Calrara.Fx.Models.Queries
{
    /// <summary>
    /// The comparison of a query filter. The query builders use the first names and the validator
    /// uses the aliases after them, which stand for the same operations.
    /// </summary>
    public enum FilterOperator
    {
        Equal,
        NotEqual,
        LessThan,
        GreaterThan,
        LessOrEqual,
        GreaterOrEqual,
        /// <summary>
        /// Matches any of the values.
        /// </summary>
        In,
        /// <summary>
        /// Matches text that contains the value.
        /// </summary>
        Like,
        /// <summary>
        /// Matches when all bits of the value are set.
        /// </summary>
        BitwiseAnd,
        /// <summary>
        /// Matches when none of the bits of the value are set.
        /// </summary>
        BitwiseNotAnd,
        /// <summary>
        /// Matches text that does not contain the value.
        /// </summary>
        Excludes,

        Equals = Equal,
        LessEqual = LessOrEqual,
        GreaterEqual = GreaterOrEqual,
        Contains = In,
        Includes = Like,
        BitwiseMissing = BitwiseNotAnd
    }
}
