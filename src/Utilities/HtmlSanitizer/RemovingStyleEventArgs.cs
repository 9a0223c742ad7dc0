using System.ComponentModel;
using AngleSharp.Css.Dom;
using AngleSharp.Dom;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Event arguments for RemovingStyle event
    /// </summary>
    public class RemovingStyleEventArgs: CancelEventArgs
    {
        /// <summary>
        /// The tag whose style is being removed
        /// </summary>
        public IElement Tag { get; set; }
        
        /// <summary>
        /// The style being removed
        /// </summary>
        public ICssProperty Style { get; set; }

        /// <summary>
        /// The reason the style is being removed
        /// </summary>
        public RemoveReason Reason { get; set; } = default;
    }
}
