/*
 * Loads the language names from the cloud once and keeps them for later calls, then answers
 * lookups by exact name, language code, or default. A failed or empty load is not kept, so the
 * next call asks the cloud again. Until a load succeeds, callers get a list holding only the
 * default language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Obroria.RobotCore.Api;
using StructuredLogging;

namespace Obroria.RobotCore.Internationalization
{
    /// <summary>
    /// The languages the cloud has strings for. A name that matches none falls back to a language
    /// of the same language code, then to the default.
    /// </summary>
    public class SupportedLanguageRepository : ISupportedLanguageRepository
    {
        public const string DefaultLanguageName = "en-US";

        private readonly IObroriaApi _obroriaApi;
        /// <summary>
        /// Null until a load succeeds; once set, it is never reloaded.
        /// </summary>
        private List<SupportedLanguage> _languages;

        public SupportedLanguageRepository(IObroriaApi obroriaApi)
        {
            _obroriaApi = obroriaApi;
        }

        public async Task<List<SupportedLanguage>> GetAll(CancellationToken token = default)
        {
            if (_languages == null)
            {
                try
                {
                    var response = await _obroriaApi.GetSupportedLanguages(token);
                    if (response?.Languages != null)
                        _languages = response.Languages.Select(name => new SupportedLanguage(name)).ToList();
                }
                catch (Exception ex)
                {
                    StructuredLogger.Warn($"Supported languages could not be retrieved: {ex.Message}");
                }
            }

            // A new fallback list is built on each call, so a caller that changes it does not
            // affect later calls.
            return _languages ?? new List<SupportedLanguage> { new SupportedLanguage(DefaultLanguageName) };
        }

        public async Task<SupportedLanguage> GetLanguageOrDefault(string name, CancellationToken token = default)
        {
            var languages = await GetAll(token);
            // Both '-' and '_' end the code, so "pt_BR" and "pt-BR" both give "pt". A null name
            // gives a null code.
            var languageCode = name?.Split('-', '_')[0];
            // An exact name wins, ignoring case. For example, "fr-CA" with only "fr-FR" listed
            // falls to the code match and returns "fr-FR". The last fallback builds the default
            // even when the list lacks it.
            return languages.FirstOrDefault(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? languages.FirstOrDefault(l => string.Equals(l.Language, languageCode, StringComparison.OrdinalIgnoreCase))
                ?? languages.FirstOrDefault(l => l.Name == DefaultLanguageName)
                ?? new SupportedLanguage(DefaultLanguageName);
        }
    }
}
