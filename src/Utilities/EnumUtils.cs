/*
 * Reads the EnumMember attribute text of an enum value by finding the declared member whose name
 * matches the value's ToString.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Calrara.Fx.Utilities
{
    public static class EnumUtils
    {
        public static string GetEnumMemberValue<T>(this T value) where T : Enum
        {
            if (value == null)
                return null;

            var memInfo = typeof(T).GetTypeInfo()
              .DeclaredMembers
              .SingleOrDefault(x => x.Name == value.ToString());

            // Values without a single matching member name, such as combined flags or undefined
            // numbers, return null; a member with no EnumMember attribute also returns null.
            if (memInfo == null)
                return null;

            var attr = memInfo.GetCustomAttribute<EnumMemberAttribute>(false);

            return attr?.Value;
        }
    }
}
