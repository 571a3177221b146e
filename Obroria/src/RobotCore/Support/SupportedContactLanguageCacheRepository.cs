/*
 * Caches customer care information per country through the cache service. Each saved entry is
 * stamped with an expiry one day ahead, and entries past that expiry are treated as absent.
 */
using System;
using Obroria.Persistence;
using Obroria.Persistence.RealmModels;
using Obroria.RobotCore.Api.Client.Models;
using StructuredLogging;

namespace Obroria.RobotCore.Support
{
    /// <summary>
    /// Keeps each country's customer care information for a day, by lower case country code.
    /// </summary>
    public class SupportedContactLanguageCacheRepository : ISupportedContactLanguageCacheRepository
    {
        public static readonly TimeSpan SupportInformationExpiration = TimeSpan.FromDays(1);

        private readonly ICacheService _cacheService;

        public SupportedContactLanguageCacheRepository(ICacheService cacheService)
        {
            _cacheService = cacheService;
        }

        /// <summary>
        /// Null when nothing is cached for the country or the entry has expired.
        /// </summary>
        public SupportedContactLanguageResult GetSupportInformation(string countryIso)
        {
            // The lookup key is lower-cased, so "DE" and "de" find the same entry; a null code is
            // passed on as null.
            var cached = _cacheService.Get<RealmSupportedContactLanguageInformation, SupportedContactLanguageResult>(countryIso?.ToLower());
            // Expiry is checked only on read, so an expired entry stays stored but is reported as
            // null.
            if (cached == null || cached.CacheExpiryDate < DateTimeOffset.UtcNow)
            {
                StructuredLogger.Debug($"No support information cached for {countryIso}");
                return null;
            }

            return cached;
        }

        public bool SaveSupportInformation(SupportedContactLanguageResult supportInformation)
        {
            // The expiry is written onto the passed object before saving: an entry saved at 10:00
            // UTC is served until 10:00 UTC the next day.
            supportInformation.CacheExpiryDate = DateTimeOffset.UtcNow.Add(SupportInformationExpiration);
            return _cacheService.Save<RealmSupportedContactLanguageInformation, SupportedContactLanguageResult>(supportInformation);
        }

        public bool RemoveAllSupportInformation()
            => _cacheService.RemoveAll<RealmSupportedContactLanguageInformation>();
    }
}
