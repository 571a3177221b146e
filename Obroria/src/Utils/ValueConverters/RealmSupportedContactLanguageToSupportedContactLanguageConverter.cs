/*
 * Two AutoMapper member converters. One turns the stored Realm list of contact languages back into
 * a dictionary of SupportedContactLanguage keyed by language code. The other lower-cases a string.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.Utils.ValueConverters
{
    #region SupportedContactLanguage
    public class RealmSupportedContactLanguageToSupportedContactLanguageConverter : IValueConverter<IList<RealmSupportedContactLanguage>, Dictionary<string, SupportedContactLanguage>>
    {
        /// <summary>
        /// A null list gives an empty dictionary. Entries with a null LanguageIso all share the
        /// empty-string key. For example, entries "en", "en", "de" give two keys, with "en" built
        /// from the first of its two entries.
        /// </summary>
        public Dictionary<string, SupportedContactLanguage> Convert(IList<RealmSupportedContactLanguage> sourceMember, ResolutionContext context)
        {
            // The stored list has lost its keys, so each language is keyed by its language code
            // again; the first entry of a code wins.
            return (sourceMember ?? new List<RealmSupportedContactLanguage>())
                .GroupBy(language => language.LanguageIso ?? string.Empty)
                .ToDictionary(group => group.Key, group =>
                {
                    var language = group.First();
                    // Each value is a new SupportedContactLanguage with the six fields copied one
                    // by one, so the dictionary holds no Realm objects.
                    return new SupportedContactLanguage
                    {
                        LanguageIso = language.LanguageIso,
                        EcommerceUrl = language.EcommerceUrl,
                        Email = language.Email,
                        Language = language.Language,
                        Phone = language.Phone,
                        WorkingHours = language.WorkingHours
                    };
                });
        }
    }
    #endregion SupportedContactLanguage

    /// <summary>
    /// Member converter that lower-cases text; used wherever a mapping names it.
    /// </summary>
    public class StringLowerCaseConverter : IValueConverter<string, string>
    {
        /// <summary>
        /// Null stays null. ToLower without a culture uses the current culture, so the result can
        /// differ by phone locale; for example, "I" becomes a dotless i under a Turkish culture.
        /// </summary>
        public string Convert(string sourceMember, ResolutionContext context) => sourceMember?.ToLower();
    }
}
