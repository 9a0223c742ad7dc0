using System;
using AngleSharp.Html.Dom;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Event arguments for PostProcessDom event
    /// </summary>
    public class PostProcessDomEventArgs : EventArgs
    {
        /// <summary>
        /// Document model containing the parsed HTML
        /// </summary>
        public IHtmlDocument Document { get; set; }
    }
}
