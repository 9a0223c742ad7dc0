/*
 * Plain model of user fields from Microsoft Graph. Every field except Id is nullable, so a field
 * that is absent stays null.
 */
using Calrara.Fx.Models.Language;
using System;

namespace Calrara.Fx.AzureAd.Internal
{
    /// <summary>
    /// An overriden and simplified version of the microsoft graph user model
    /// </summary>
    internal class GraphUser
    {
        public Guid Id { get; set; }
        public string? DisplayName { get; set; }
        public string? GivenName { get; set; }
        public string? Surname { get; set; }
        public string? Department { get; set; }
        public string? UserPrincipalName { get; set; }
        public string? Mail { get; set; }
        public string? JobTitle { get; set; }
        public string? Country { get; set; }

        /// <summary>
        /// Typed as LanguageTag rather than as a string, unlike the other text fields.
        /// </summary>
        public LanguageTag? PreferredLanguage { get; set; }
        public string? UserType { get; set; }
    }
}
