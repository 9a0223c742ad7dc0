/*
 * Builds and caches the list of languages a tenant can choose from. It takes the specific .NET
 * cultures whose name converts to a LanguageTag, ordered by native name. It then adds entries from
 * Constants.MissingCultureInfo.List whose LCID is not already present. Lookups by tag or by LCID
 * scan this cached list and return null when nothing matches.
 */
using Calrara.Fx.Models.Extensions;
using Calrara.Fx.Models.Language;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


namespace Calrara.Fx.Utilities
{
    public class CultureUtils
    {
        private static readonly List<int> ExcludeLcids = new() { 4096 };
        public static Language GetCultureInfo(LanguageTag name)
        {
            return GetAllTenantLanguages().Where(l => l.Name == name).FirstOrDefault();
        }
        public static Language GetCultureInfo(int culture)
        {
            return GetAllTenantLanguages().Where(l => l.LCID == culture).FirstOrDefault();
        }
        private static List<Language> AllLanguages = null;
        public static List<Language> GetAllTenantLanguages()
        {
            // The cache is filled without a lock, so two first callers may each build it; each
            // publishes only a complete list. Every later caller gets the same list instance, and
            // any change made to it changes the cache.
            if (AllLanguages == null)
            {
                // DisplayName is title-cased with the UI culture of whichever call fills the cache
                // first, and that text is kept for all later callers.
                var languages = CultureInfo.GetCultures(CultureTypes.SpecificCultures).
                        Where(c => !ExcludeLcids.Contains(c.LCID)).
                        Where(c => c.Name.AsLanguageTag().IsNotNull()).
                        OrderBy(c => c.NativeName).
                        Select(c => new Language() { LCID = c.LCID, Name = c.Name.AsLanguageTag().Value, DisplayName = CultureInfo.CurrentUICulture.TextInfo.ToTitleCase(c.NativeName) }).ToList();

                // Added entries go after the sorted ones, so the final list is not fully ordered
                // by native name.
                foreach(var cultureInfo in Constants.MissingCultureInfo.List)
                {
                    if(languages.FirstOrDefault(language => language.LCID == cultureInfo.LCID)== null)
                    {
                        languages.Add(new Language() { LCID = cultureInfo.LCID, Name = cultureInfo.Name.AsLanguageTag().Value, DisplayName = CultureInfo.CurrentUICulture.TextInfo.ToTitleCase(cultureInfo.NativeName) });
                    }
                }
                AllLanguages = languages;
            }
            return AllLanguages;
        }
    }
}
