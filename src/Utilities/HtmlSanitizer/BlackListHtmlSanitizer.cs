/*
 * Turns four deny lists into the options of one HtmlSanitizerBase: each allowed set of a fresh
 * HtmlSanitizerOptions is replaced by a case-insensitive copy without the listed names.
 */
using System.Collections.Generic;
using Xss = Ganss.Xss;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Keeps what the HtmlSanitizer package allows by default, except the given tags, URL
    /// schemes, attributes and CSS properties.
    /// </summary>
    public class BlackListHtmlSanitizer : HtmlSanitizerBase
    {
        public BlackListHtmlSanitizer(IEnumerable<string> tags, IEnumerable<string> httpSchemes, IEnumerable<string> htmlAttributes, IEnumerable<string> cssProperties)
            : base(CreateOptions(tags, httpSchemes, htmlAttributes, cssProperties))
        {
        }

        private static Xss.HtmlSanitizerOptions CreateOptions(IEnumerable<string> tags, IEnumerable<string> httpSchemes, IEnumerable<string> htmlAttributes, IEnumerable<string> cssProperties)
        {
            var options = new Xss.HtmlSanitizerOptions();
            options.AllowedTags = Except(options.AllowedTags, tags);
            options.AllowedSchemes = Except(options.AllowedSchemes, httpSchemes);
            options.AllowedAttributes = Except(options.AllowedAttributes, htmlAttributes);
            options.AllowedCssProperties = Except(options.AllowedCssProperties, cssProperties);
            return options;
        }

        /// <summary>
        /// ToSet copies the set before ExceptWith, because ExceptWith changes the set it is called
        /// on. The copy's OrdinalIgnoreCase comparer makes allowed {"a","img"} minus {"IMG"} give
        /// {"a"}.
        /// </summary>
        private static ISet<string> Except(ISet<string> allowed, IEnumerable<string> listed)
        {
            var result = ToSet(allowed);
            // A null list removes nothing, so that kind keeps the set the new options started
            // with.
            if (listed != null) result.ExceptWith(listed);
            return result;
        }
    }
}
