using Calrara.Fx.Models.Queries;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calrara.Fx.Models.Identities
{
    /// <summary>
    /// One rule of a dynamic group: a property of the identity compared, as text and ignoring
    /// case, with the rule's values.
    /// </summary>
    public class DynamicGroupRule
    {
        public string PropertyName { get; set; }

        /// <summary>
        /// Equal or In: the value is one of <see cref="Values"/>; NotEqual: it is none of them;
        /// Like: it holds one of them.
        /// </summary>
        public FilterOperator Operator { get; set; }

        public List<string> Values { get; set; } = new List<string>();

        /// <summary>
        /// True when the identity's property satisfies the rule; a missing property is empty text.
        /// </summary>
        public bool Evaluate(IResolvedIdentity identity)
        {
            var value = identity.Properties?.GetText(PropertyName) ?? "";
            return Operator switch
            {
                FilterOperator.Equal or FilterOperator.In => Values.Any(v => string.Equals(value, v, StringComparison.OrdinalIgnoreCase)),
                FilterOperator.NotEqual => !Values.Any(v => string.Equals(value, v, StringComparison.OrdinalIgnoreCase)),
                FilterOperator.Like => Values.Any(v => value.Contains(v, StringComparison.OrdinalIgnoreCase)),
                _ => throw new NotSupportedException($"Dynamic group rules do not support the operator {Operator}.")
            };
        }
    }
}
