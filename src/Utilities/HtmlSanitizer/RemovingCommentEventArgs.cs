using System.ComponentModel;
using AngleSharp.Dom;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Event arguments for RemovingComment event
    /// </summary>
    public class RemovingCommentEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The comment being removed
        /// </summary>
        public IComment Comment { get; set; }
    }
}
