using Calrara.Fx.Models.Queries;
using System.Collections.Generic;
using System.Linq;

namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// The rules that make an identity a member of a dynamic group: all of them (And) or any of
    /// them (Or) must hold for the identity's properties.
    /// </summary>
    public class DynamicGroupRuleSet
    {
        /// <summary>
        /// How the rules are joined.
        /// </summary>
        public FilterLogicalOperator LogicalOperator { get; set; }

        public List<DynamicGroupRule> Rules { get; set; } = new List<DynamicGroupRule>();

        /// <summary>
        /// True when the identity is a member; a rule set without rules has no members.
        /// </summary>
        public bool Evaluate(IResolvedIdentity identity)
        {
            if (Rules.Count == 0)
                return false;

            return LogicalOperator == FilterLogicalOperator.Or
                ? Rules.Any(rule => rule.Evaluate(identity))
                : Rules.All(rule => rule.Evaluate(identity));
        }
    }
}
