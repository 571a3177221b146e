/*
 * Fetches terms from the cloud API and turns any failure into a logged null. It can also store the
 * result in a repository, and it forwards acceptance of a terms id to the API.
 */
using System;
using System.Threading.Tasks;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;

namespace Obroria.RobotCore.TermsAndConditions
{
    public class TermsAndConditionsService : ITermsAndConditionsService
    {
        private readonly IObroriaApi _obroriaApi;

        public TermsAndConditionsService(IObroriaApi obroriaApi)
        {
            _obroriaApi = obroriaApi;
        }

        public async Task<TermsAndConditionsRecord> GetTermsAndConditions(string country, string language)
        {
            try
            {
                var response = await _obroriaApi.GetTermsAndConditions(country, language);
                // A missing response gives null, the same as a caught exception, so callers see
                // one null both for no terms and for a failed call.
                return response?.Record;
            }
            catch (Exception ex)
            {
                StructuredLogger.Warn($"Terms and conditions for {country}/{language} could not be retrieved: {ex.Message}");
                return null;
            }
        }

        public async Task<TermsAndConditionsRecord> GetTermsAndConditions(string country, string language, ITermsAndConditionsRepository repository)
        {
            var termsAndConditions = await GetTermsAndConditions(country, language);
            repository.Save(country, language, termsAndConditions);
            return termsAndConditions;
        }

        /// <summary>
        /// Acceptance passes straight through; exceptions from the API are not caught here.
        /// </summary>
        public Task<bool> AcceptTermsAndConditions(string termsAndConditionsId)
            => _obroriaApi.AcceptTermsAndConditions(termsAndConditionsId);
    }
}
