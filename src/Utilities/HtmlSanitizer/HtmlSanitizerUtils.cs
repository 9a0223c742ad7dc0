/*
 * Factory that builds an HTML sanitizer for the requested list mode. The tag, scheme, attribute
 * and CSS lists pass straight through to the chosen constructor, null included, and the
 * data-attribute flag is set afterwards.
 */
using System.Collections.Generic;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    public static class HtmlSanitizerUtils
    {
        public static IHtmlSanitizer GetInstance(HtmlSanitizerType type, IEnumerable<string> tags = null, IEnumerable<string> httpSchemes = null, IEnumerable<string> htmlAttributes = null, IEnumerable<string> cssProperties = null, bool allowDataAttributes = true)
        {
            IHtmlSanitizer returnValue = null;
            // Only WhiteList and BlackList are handled. Any other HtmlSanitizerType value leaves
            // returnValue null, and null is returned.
            switch (type)
            {
                case HtmlSanitizerType.WhiteList:
                    // AllowDataAttributes is set by an initializer after the constructor runs, and
                    // it defaults to true when the caller omits it.
                    returnValue = new WhiteListHtmlSanitizer(tags, httpSchemes, htmlAttributes, cssProperties) {AllowDataAttributes = allowDataAttributes };
                    break;
                case HtmlSanitizerType.BlackList:
                    returnValue = new BlackListHtmlSanitizer(tags, httpSchemes, htmlAttributes, cssProperties) { AllowDataAttributes = allowDataAttributes };
                    break;
            }
            return returnValue;
        }
    }
}
