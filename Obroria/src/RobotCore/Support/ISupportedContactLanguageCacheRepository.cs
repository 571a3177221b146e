/*
 * Caches supported contact language results, read by country ISO code, saved, or cleared, with
 * bool results for writes.
 */
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Support
{
    public interface ISupportedContactLanguageCacheRepository
    {
        SupportedContactLanguageResult GetSupportInformation(string countryIso);

        bool SaveSupportInformation(SupportedContactLanguageResult supportInformation);

        bool RemoveAllSupportInformation();
    }
}
