using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Calrara.Fx.Utilities
{
    public static class ExpressionUtils
    {
        /// <summary>
        /// The member path of a property lambda: x => x.A.B gives "A.B". The conversion to object
        /// that a value-type member gets is passed over.
        /// </summary>
        public static string GetExpressionText<TItem>(Expression<Func<TItem, object>> expression)
        {
            var body = expression.Body;
            if (body is UnaryExpression { NodeType: ExpressionType.Convert or ExpressionType.ConvertChecked } convert)
                body = convert.Operand;

            var names = new List<string>();
            for (var member = body as MemberExpression; member != null; member = member.Expression as MemberExpression)
                names.Insert(0, member.Member.Name);

            return string.Join(".", names);
        }
    }
}
