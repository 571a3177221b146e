using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.Cache;
using Obroria.Internationalization.Models;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Content.Models;
using Obroria.Internationalization;
using Obroria.Utils;
using StructuredLogging;

namespace Obroria.RobotCore.Internationalization
{
    /// <summary>
    /// The app's strings in the current language. The latest version comes from the cloud and is
    /// kept in the cache, so the strings last used are there at the next start. A string id with
    /// no string shows as the id itself.
    /// </summary>
    public class StringProviderService : IStringProvider
    {
        private const string CacheKeyPrefix = "LanguageStrings_";

        private readonly IObroriaApi _obroriaApi;
        private readonly ICache _cache;
        private readonly ICultureService _cultureService;
        private Dictionary<string, string> _strings = new Dictionary<string, string>();
        private string _version = string.Empty;

        public StringProviderService(IObroriaApi obroriaApi, ICache cache, ICultureService cultureService)
        {
            _obroriaApi = obroriaApi;
            _cache = cache;
            _cultureService = cultureService;
            CurrentLanguage = DefaultLanguage;
        }

        /// <summary>
        /// The language used until another is chosen.
        /// </summary>
        public static SupportedLanguage DefaultLanguage => new SupportedLanguage(SupportedLanguageRepository.DefaultLanguageName);

        public SupportedLanguage CurrentLanguage { get; private set; }

        public string GetString(string contentId)
        {
            if (contentId != null && _strings.TryGetValue(contentId, out var value) && value != null)
                return value;
            return contentId;
        }

        public string GetStringOrEmpty(string contentId)
        {
            if (contentId != null && _strings.TryGetValue(contentId, out var value) && value != null)
                return value;
            return string.Empty;
        }

        /// <summary>
        /// The product specific string: the token followed by "_" and the model's name.
        /// </summary>
        public string FormatTokenWithProductName(string token, ModelType modelType)
            => GetString(token + "_" + modelType.GetDescription());

        public async Task<SupportedLanguage> Reset(SupportedLanguage language, bool fetchNewStrings = true)
        {
            CurrentLanguage = language ?? CurrentLanguage;
            _cultureService?.SetCultureForLanguage(CurrentLanguage);
            var cached = await _cache.GetObjectAsync<LanguageTranslation>(CacheKeyPrefix + CurrentLanguage.Name, () => null);
            Apply(cached);
            if (fetchNewStrings)
                await FetchLatestStrings();
            return CurrentLanguage;
        }

        /// <summary>
        /// Asks the cloud for a newer version than the one held; null when there is none or the
        /// call fails.
        /// </summary>
        public async Task<LanguageTranslation> FetchLatestStrings()
        {
            try
            {
                var language = CurrentLanguage;
                var result = await _obroriaApi.GetLanguageStrings(language, _version);
                if (!result.IsSuccess || !result.Result.IsSome || result.Result.Value?.Strings == null)
                    return null;

                var translation = result.Result.Value;
                if (language == CurrentLanguage)
                    Apply(translation);
                await _cache.InsertObjectAsync(CacheKeyPrefix + language.Name, translation);
                return translation;
            }
            catch (Exception ex)
            {
                StructuredLogger.Warn($"Strings for {CurrentLanguage?.Name} could not be retrieved: {ex.Message}");
                return null;
            }
        }

        private void Apply(LanguageTranslation translation)
        {
            if (translation?.Strings == null)
            {
                _strings = new Dictionary<string, string>();
                _version = string.Empty;
                return;
            }

            _strings = new Dictionary<string, string>(translation.Strings);
            _version = translation.Version ?? string.Empty;
        }
    }
}
