using System.ComponentModel;
using AngleSharp.Dom;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Event arguments for RemovingTag event
    /// </summary>
    public class RemovingTagEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The tag being removed
        /// </summary>
        public IElement Tag { get; set; }

        /// <summary>
        /// The reason the tag is being removed
        /// </summary>
        public RemoveReason Reason { get; set; } = default;
    }
}
