/*
 * Wraps one Ganss.Xss sanitizer, built from options a subclass supplies, so subclasses differ only
 * in how they fill those options. The constructor hooks each package event once and re-raises it
 * as this class's own event, with this object as sender and the fields copied across. After the
 * handlers run, their answers flow back to the package: Cancel for removals, added replacement
 * nodes for PostProcessNode, and SanitizedUrl for FilterUrl. The hooks read the event fields when
 * they fire, so handlers attached any time before a Sanitize call take part in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AngleSharp;
using Xss = Ganss.Xss;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Runs the HtmlSanitizer package with the given options, writes with this project's
    /// <see cref="HtmlFormatter"/> and raises this project's events for the package's.
    /// </summary>
    public abstract class HtmlSanitizerBase : IHtmlSanitizer
    {
        private readonly Xss.HtmlSanitizer sanitizer;

        protected HtmlSanitizerBase(Xss.HtmlSanitizerOptions options)
        {
            sanitizer = new Xss.HtmlSanitizer(options) { OutputFormatter = HtmlFormatter.Instance };

            sanitizer.PostProcessDom += (s, e) => PostProcessDom?.Invoke(this, new PostProcessDomEventArgs { Document = e.Document });
            // Handlers add to args.ReplacementNodes, and those nodes reach the package's list only
            // after every handler has run.
            sanitizer.PostProcessNode += (s, e) =>
            {
                var args = new PostProcessNodeEventArgs { Document = e.Document, Node = e.Node };
                PostProcessNode?.Invoke(this, args);
                foreach (var node in args.ReplacementNodes)
                    e.ReplacementNodes.Add(node);
            };
            // The Reason casts convert by number, so each package reason must have a RemoveReason
            // member with the same value. The bool from Raise becomes the package's Cancel, which
            // keeps the tag when a handler set it.
            sanitizer.RemovingTag += (s, e) => e.Cancel = Raise(RemovingTag, new RemovingTagEventArgs { Tag = e.Tag, Reason = (RemoveReason)e.Reason });
            sanitizer.RemovingAttribute += (s, e) => e.Cancel = Raise(RemovingAttribute, new RemovingAttributeEventArgs { Tag = e.Tag, Attribute = e.Attribute, Reason = (RemoveReason)e.Reason });
            sanitizer.RemovingStyle += (s, e) => e.Cancel = Raise(RemovingStyle, new RemovingStyleEventArgs { Tag = e.Tag, Style = e.Style, Reason = (RemoveReason)e.Reason });
            sanitizer.RemovingAtRule += (s, e) => e.Cancel = Raise(RemovingAtRule, new RemovingAtRuleEventArgs { Tag = e.Tag, Rule = e.Rule });
            sanitizer.RemovingComment += (s, e) => e.Cancel = Raise(RemovingComment, new RemovingCommentEventArgs { Comment = e.Comment });
            sanitizer.RemovingCssClass += (s, e) => e.Cancel = Raise(RemovingCssClass, new RemovingCssClassEventArgs { Tag = e.Tag, CssClass = e.CssClass, Reason = (RemoveReason)e.Reason });
            sanitizer.FilterUrl += (s, e) =>
            {
                var args = new FilterUrlEventArgs { OriginalUrl = e.OriginalUrl, SanitizedUrl = e.SanitizedUrl };
                FilterUrl?.Invoke(this, args);
                // SanitizedUrl is written back even with no handler attached, so the package's own
                // value then comes back unchanged, and a handler's null is passed on.
                e.SanitizedUrl = args.SanitizedUrl;
            };
        }

        /// <inheritdoc/>
        public bool AllowDataAttributes
        {
            get => sanitizer.AllowDataAttributes;
            set => sanitizer.AllowDataAttributes = value;
        }

        /// <inheritdoc/>
        public event EventHandler<PostProcessDomEventArgs> PostProcessDom;
        /// <inheritdoc/>
        public event EventHandler<PostProcessNodeEventArgs> PostProcessNode;
        /// <inheritdoc/>
        public event EventHandler<RemovingTagEventArgs> RemovingTag;
        /// <inheritdoc/>
        public event EventHandler<RemovingAttributeEventArgs> RemovingAttribute;
        /// <inheritdoc/>
        public event EventHandler<RemovingStyleEventArgs> RemovingStyle;
        /// <inheritdoc/>
        public event EventHandler<RemovingAtRuleEventArgs> RemovingAtRule;
        /// <inheritdoc/>
        public event EventHandler<RemovingCommentEventArgs> RemovingComment;
        /// <inheritdoc/>
        public event EventHandler<RemovingCssClassEventArgs> RemovingCssClass;
        /// <inheritdoc/>
        public event EventHandler<FilterUrlEventArgs> FilterUrl;

        /// <inheritdoc/>
        public string Sanitize(string html, string baseUrl = "", IMarkupFormatter outputFormatter = null)
        {
            return sanitizer.Sanitize(html, baseUrl, outputFormatter ?? HtmlFormatter.Instance);
        }

        /// <summary>
        /// A case-insensitive set of the given names.
        /// </summary>
        protected static ISet<string> ToSet(IEnumerable<string> names)
        {
            // Names differing only in case collapse into one entry: {"B","b","i"} gives two
            // entries. A null names throws ArgumentNullException from the HashSet constructor.
            return new HashSet<string>(names, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns Cancel as it stands after all handlers have run. With several handlers, the last
        /// one to set it wins.
        /// </summary>
        private bool Raise<T>(EventHandler<T> handler, T args) where T : System.ComponentModel.CancelEventArgs
        {
            handler?.Invoke(this, args);
            return args.Cancel;
        }
    }
}
