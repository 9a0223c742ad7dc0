using System;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Event arguments for FilterUrl event
    /// </summary>
    public class FilterUrlEventArgs : EventArgs
    {
        /// <summary>
        /// The original URL, as found in the source HTML
        /// </summary>
        public string OriginalUrl { get; set; }

        /// <summary>
        /// The sanitized URL - change this if you want the URL to be sanitized differently
        /// </summary>
        public string SanitizedUrl { get; set; }
    }
}
