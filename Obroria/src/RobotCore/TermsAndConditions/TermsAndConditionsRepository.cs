/*
 * Holds fetched terms in memory, keyed by the exact country and language pair. On a miss it asks
 * the service, which fetches the terms and hands the result back through Save.
 */
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.TermsAndConditions
{
    public class TermsAndConditionsRepository : ITermsAndConditionsRepository
    {
        private readonly ITermsAndConditionsService _termsAndConditionsService;
        private readonly ConcurrentDictionary<(string, string), TermsAndConditionsRecord> _termsAndConditions = new ConcurrentDictionary<(string, string), TermsAndConditionsRecord>();

        public TermsAndConditionsRepository(ITermsAndConditionsService termsAndConditionsService)
        {
            _termsAndConditionsService = termsAndConditionsService;
        }

        public bool HasTermsAndConditions(string country, string language)
            => _termsAndConditions.ContainsKey((country, language));

        public async Task<TermsAndConditionsRecord> GetTermsAndConditions(string country, string language)
        {
            // Keys compare with ordinal string equality, so ("de","en") and ("DE","en") are
            // separate entries.
            if (_termsAndConditions.TryGetValue((country, language), out var termsAndConditions))
                return termsAndConditions;
            return await _termsAndConditionsService.GetTermsAndConditions(country, language, this);
        }

        public void Save(string country, string language, TermsAndConditionsRecord termsAndConditions)
        {
            // Null results are not stored, so a failed fetch is tried again on the next call; two
            // concurrent misses for one key each fetch, and the later Save wins.
            if (termsAndConditions != null)
                _termsAndConditions[(country, language)] = termsAndConditions;
        }
    }
}
