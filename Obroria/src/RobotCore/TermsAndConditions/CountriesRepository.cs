using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;

namespace Obroria.RobotCore.TermsAndConditions
{
    /// <summary>
    /// The countries the terms exist for.
    /// </summary>
    public interface ICountryRepository
    {
        Task<IEnumerable<Country>> GetCountries();
    }

    /// <summary>
    /// Fetches the list once and keeps it; a failed fetch is tried again on the next call.
    /// </summary>
    public class CountriesRepository : ICountryRepository
    {
        private readonly IObroriaApiClient _obroriaApiClient;
        private Task<IEnumerable<Country>> _countries;

        public CountriesRepository(IObroriaApiClient obroriaApiClient)
        {
            _obroriaApiClient = obroriaApiClient;
        }

        public Task<IEnumerable<Country>> GetCountries()
        {
            var countries = _countries;
            if (countries == null || countries.IsFaulted || (countries.IsCompleted && !countries.Result.Any()))
                _countries = countries = FetchCountries();
            return countries;
        }

        private async Task<IEnumerable<Country>> FetchCountries()
        {
            try
            {
                var result = await _obroriaApiClient.GetCountriesForTermsAndConditions();
                return result?.CountryList?.Countries ?? new List<Country>();
            }
            catch (Exception ex)
            {
                StructuredLogger.Warn($"Countries could not be retrieved: {ex.Message}");
                return new List<Country>();
            }
        }
    }

    public interface ICountriesService
    {
        /// <summary>
        /// Starts loading the countries, so that they are ready when the terms are shown.
        /// </summary>
        Task GetCountries(ICountryRepository countryRepository);
    }

    public class CountriesService : ICountriesService
    {
        public Task GetCountries(ICountryRepository countryRepository) => countryRepository.GetCountries();
    }
}
