namespace Calrara.Fx.Models.Queries
{
    /// <summary>
    /// How a filter joins what precedes it; <see cref="AND"/> and <see cref="OR"/> are aliases.
    /// </summary>
    public enum FilterLogicalOperator
    {
        And = 0,
        Or = 1,

        AND = And,
        OR = Or
    }
}
