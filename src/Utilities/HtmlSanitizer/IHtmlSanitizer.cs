using System;
using AngleSharp;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Cleans HTML of what can be used for cross-site scripting. The events let a caller watch,
    /// cancel or change each removal.
    /// </summary>
    public interface IHtmlSanitizer
    {
        /// <summary>
        /// Keep every data- attribute.
        /// </summary>
        bool AllowDataAttributes { get; set; }

        /// <summary>
        /// Raised after the whole document has been sanitized.
        /// </summary>
        event EventHandler<PostProcessDomEventArgs> PostProcessDom;

        /// <summary>
        /// Raised for each node after it has been sanitized; replacement nodes take its place.
        /// </summary>
        event EventHandler<PostProcessNodeEventArgs> PostProcessNode;

        /// <summary>
        /// Raised before a tag is removed; cancel to keep it.
        /// </summary>
        event EventHandler<RemovingTagEventArgs> RemovingTag;

        /// <summary>
        /// Raised before an attribute is removed; cancel to keep it.
        /// </summary>
        event EventHandler<RemovingAttributeEventArgs> RemovingAttribute;

        /// <summary>
        /// Raised before a style is removed; cancel to keep it.
        /// </summary>
        event EventHandler<RemovingStyleEventArgs> RemovingStyle;

        /// <summary>
        /// Raised before a CSS at-rule is removed; cancel to keep it.
        /// </summary>
        event EventHandler<RemovingAtRuleEventArgs> RemovingAtRule;

        /// <summary>
        /// Raised before a comment is removed; cancel to keep it.
        /// </summary>
        event EventHandler<RemovingCommentEventArgs> RemovingComment;

        /// <summary>
        /// Raised before a CSS class is removed; cancel to keep it.
        /// </summary>
        event EventHandler<RemovingCssClassEventArgs> RemovingCssClass;

        /// <summary>
        /// Raised for each URL; set SanitizedUrl to change it, or null to drop it.
        /// </summary>
        event EventHandler<FilterUrlEventArgs> FilterUrl;

        /// <summary>
        /// Sanitizes an HTML fragment and writes it back as HTML.
        /// </summary>
        /// <param name="html">The HTML to clean.</param>
        /// <param name="baseUrl">The URL relative URLs are resolved against.</param>
        /// <param name="outputFormatter">The formatter of the output; this project's HtmlFormatter when null.</param>
        string Sanitize(string html, string baseUrl = "", IMarkupFormatter outputFormatter = null);
    }
}
