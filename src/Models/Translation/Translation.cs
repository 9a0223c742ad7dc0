using System.Collections.Generic;

namespace Calrara.Fx.Models.Translation
{
    /// <summary>
    /// Texts to translate and the languages to translate them to.
    /// </summary>
    public class TranslationRequest
    {
        public List<string> Texts { get; set; } = new List<string>();

        /// <summary>
        /// Culture names of the target languages, e.g. "nb-NO".
        /// </summary>
        public List<string> ToLanguages { get; set; } = new List<string>();
    }

    /// <summary>
    /// The texts translated to one language, in the order of the request.
    /// </summary>
    public class TranslationResult
    {
        public string Language { get; set; }

        public List<string> Texts { get; set; } = new List<string>();
    }

    /// <summary>
    /// The settings of the translation provider.
    /// </summary>
    public class TranslatorProviderSettings
    {
        /// <summary>
        /// Where the provider translates.
        /// </summary>
        public string Endpoint { get; set; }
    }
}
