using System.Collections.Generic;
using Xss = Ganss.Xss;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Keeps only the given tags, URL schemes, attributes and CSS properties; a null list keeps
    /// the HtmlSanitizer package's defaults for that kind.
    /// </summary>
    public class WhiteListHtmlSanitizer : HtmlSanitizerBase
    {
        public WhiteListHtmlSanitizer(IEnumerable<string> tags, IEnumerable<string> httpSchemes, IEnumerable<string> htmlAttributes, IEnumerable<string> cssProperties)
            : base(CreateOptions(tags, httpSchemes, htmlAttributes, cssProperties))
        {
        }

        private static Xss.HtmlSanitizerOptions CreateOptions(IEnumerable<string> tags, IEnumerable<string> httpSchemes, IEnumerable<string> htmlAttributes, IEnumerable<string> cssProperties)
        {
            var options = new Xss.HtmlSanitizerOptions();
            if (tags != null) options.AllowedTags = ToSet(tags);
            if (httpSchemes != null) options.AllowedSchemes = ToSet(httpSchemes);
            if (htmlAttributes != null) options.AllowedAttributes = ToSet(htmlAttributes);
            if (cssProperties != null) options.AllowedCssProperties = ToSet(cssProperties);
            return options;
        }
    }
}
