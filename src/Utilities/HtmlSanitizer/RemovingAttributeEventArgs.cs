using System.ComponentModel;
using AngleSharp.Dom;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Event arguments for RemovingAttribute event
    /// </summary>
    public class RemovingAttributeEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The tag whose attribute is being removed
        /// </summary>
        public IElement Tag { get; set; }

        /// <summary>
        /// The attribute being removed
        /// </summary>
        public IAttr Attribute { get; set; }

        /// <summary>
        /// The reason the attribute is being removed
        /// </summary>
        public RemoveReason Reason { get; set; } = default;
    }
}
