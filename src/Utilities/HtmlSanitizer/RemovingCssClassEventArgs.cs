using System.ComponentModel;
using AngleSharp.Dom;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Event arguments for RemovingCssClass event
    /// </summary>
    public class RemovingCssClassEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The tag whose class is being removed
        /// </summary>
        public IElement Tag { get; set; }

        /// <summary>
        /// The class being removed
        /// </summary>
        public string CssClass { get; set; }

        /// <summary>
        /// The reason the class is being removed
        /// </summary>
        public RemoveReason Reason { get; set; } = default;
    }
}
