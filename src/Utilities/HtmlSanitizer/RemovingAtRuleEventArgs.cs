using System.ComponentModel;
using AngleSharp.Css.Dom;
using AngleSharp.Dom;

namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Event arguments for RemovingAtRule event
    /// </summary>
    public class RemovingAtRuleEventArgs : CancelEventArgs
    {
        /// <summary>
        /// The tag whose at-rule is being removed
        /// </summary>
        public IElement Tag { get; set; }

        /// <summary>
        /// The at-rule being removed
        /// </summary>
        public ICssRule Rule { get; set; }
    }
}
