using System.Runtime.Serialization;

namespace Calrara.Fx.Models.Language
{
    /// <summary>
    /// The languages a tenant can use; each member carries its culture name.
    /// </summary>
    public enum LanguageTag
    {
        [EnumMember(Value = "en-US")] en,
        [EnumMember(Value = "nb-NO")] nb,
        [EnumMember(Value = "nn-NO")] nn,
        [EnumMember(Value = "se-NO")] se,
        [EnumMember(Value = "sma-NO")] sma,
        [EnumMember(Value = "smj-NO")] smj,
        [EnumMember(Value = "sv-SE")] sv,
        [EnumMember(Value = "da-DK")] da,
        [EnumMember(Value = "fi-FI")] fi,
        [EnumMember(Value = "is-IS")] @is,
        [EnumMember(Value = "de-DE")] de,
        [EnumMember(Value = "fr-FR")] fr,
        [EnumMember(Value = "nl-NL")] nl,
        [EnumMember(Value = "es-ES")] es,
        [EnumMember(Value = "it-IT")] it,
        [EnumMember(Value = "pl-PL")] pl,
        [EnumMember(Value = "pt-PT")] pt
    }

    /// <summary>
    /// A language a tenant can choose.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// The culture's LCID.
        /// </summary>
        public int LCID { get; set; }

        /// <summary>
        /// The language tag.
        /// </summary>
        public LanguageTag Name { get; set; }

        /// <summary>
        /// The culture's native name, title-cased.
        /// </summary>
        public string DisplayName { get; set; }
    }
}
