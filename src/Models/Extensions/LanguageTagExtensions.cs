using Calrara.Fx.Models.Language;
using Calrara.Fx.Utilities;
using System;
using System.Linq;

namespace Calrara.Fx.Models.Extensions
{
    public static class LanguageTagExtensions
    {
        /// <summary>
        /// The tag whose culture name (or member name) equals the text, ignoring case; null when none does.
        /// </summary>
        public static LanguageTag? AsLanguageTag(this string cultureName)
        {
            return Enum.GetValues<LanguageTag>()
                .Where(t => string.Equals(t.GetEnumMemberValue(), cultureName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(t.ToString(), cultureName, StringComparison.OrdinalIgnoreCase))
                .Cast<LanguageTag?>()
                .FirstOrDefault();
        }
    }
}
