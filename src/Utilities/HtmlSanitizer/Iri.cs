namespace Calrara.Fx.Utilities.HtmlSanitizer
{
    /// <summary>
    /// Generic URL class for href attribute values
    /// </summary>
    public class Iri
    {
        /// <summary>
        /// The complete URL
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Indicates whether it is an absolute URL (has a scheme)
        /// </summary>
        public bool IsAbsolute => !string.IsNullOrEmpty(Scheme);
        /// <summary>
        /// The scheme of the URL
        /// </summary>
        public string Scheme { get; set; }
    }
}
