using Calrara.Fx.Models.Language;

namespace Calrara.Fx.Models.Properties.Definitions
{
    /// <summary>
    /// The value of a language property.
    /// </summary>
    public class LanguageTagPropertyValue
    {
        public LanguageTag Value { get; set; }
    }
}
