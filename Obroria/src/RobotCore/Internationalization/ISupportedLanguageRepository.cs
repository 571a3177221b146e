/*
 * Asynchronous lookup of supported languages, either the whole list or one entry by name; both
 * calls take an optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Obroria.RobotCore.Internationalization
{
    public interface ISupportedLanguageRepository
    {
        Task<List<SupportedLanguage>> GetAll(CancellationToken token = default);

        Task<SupportedLanguage> GetLanguageOrDefault(string name, CancellationToken token = default);
    }
}
