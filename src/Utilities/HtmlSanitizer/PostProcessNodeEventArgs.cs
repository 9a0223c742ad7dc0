using System;
using System.Collections.Generic;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Event arguments for PostProcessNode event
    /// </summary>
    public class PostProcessNodeEventArgs : EventArgs
    {
        /// <summary>
        /// Starts with an empty replacement list, so handlers can add nodes without allocating; the
        /// list itself can't be reassigned from outside.
        /// </summary>
        public PostProcessNodeEventArgs()
        {
            // Never null after construction, so callers can read Count without a null check.
            ReplacementNodes = new List<INode>();
        }

        /// <summary>
        /// Document model containing the parsed HTML
        /// </summary>
        public IHtmlDocument Document { get; set; }

        /// <summary>
        /// The current node being processed (replacements allowed)
        /// </summary>
        public INode Node { get; set; }

        /// <summary>
        /// The replacement node(s) for the current node being processed
        /// </summary>
        public IList<INode> ReplacementNodes { get; private set; }
    }

}
