/*
 * Supplies localized strings by content id, with a variant that returns an empty string. It tracks
 * the current language and can reset to another language, optionally fetching that language's
 * latest translation strings.
 */
using System.Threading.Tasks;
using Obroria.Internationalization.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Internationalization;

namespace Obroria.Internationalization
{
    public interface IStringProvider
    {
        string FormatTokenWithProductName(string token, ModelType modelType);

        string GetString(string contentId);

        string GetStringOrEmpty(string contentId);

        SupportedLanguage CurrentLanguage { get; }

        Task<SupportedLanguage> Reset(SupportedLanguage language, bool fetchNewStrings = true);

        Task<LanguageTranslation> FetchLatestStrings();
    }
}
