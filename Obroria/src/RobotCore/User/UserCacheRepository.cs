using Obroria.Persistence;
using Obroria.Persistence.RealmModels;
using Obroria.Ui.Models;
using StructuredLogging;
using System;

namespace Obroria.RobotCore.User
{
    /// <summary>
    /// Local cache for user data. UserData and ContactProfile are treated as missing after the
    /// expiry period; popup data has no expiry.
    /// </summary>
    public class UserCacheRepository : IUserCacheRepository
    {
        /// <summary>
        /// Age is counted from each entry's RetrievedAt.
        /// </summary>
        public static readonly TimeSpan UserCacheExpiration = TimeSpan.FromDays(5);

        private readonly ICacheService _cacheService;

        public UserCacheRepository(ICacheService cacheService)
        {
            _cacheService = cacheService;
        }

        /// <summary>
        /// Gets the Cached UserData
        /// </summary>
        /// <returns>UserData cached Value or Null if no value was set or it has expired</returns>
        public UserData GetUserData()
        {
            var cachedData = _cacheService.Get<RealmUserData, UserData>("UserDataCacheKey");

            if (cachedData == null)
            {
                StructuredLogger.Debug("No Cache for UserData");
                return null;
            }
            
            // Example: an entry retrieved at noon on day 0 is returned until noon on day 5.
            var expiryDate = cachedData.RetrievedAt.Add(UserCacheExpiration);

            // Strict comparison, so an entry exactly at its expiry time is still returned. An
            // expired entry is only hidden, not removed.
            if (expiryDate < DateTimeOffset.UtcNow)
            {
                StructuredLogger.Debug($"UserData cache has expired after \"{UserCacheExpiration.Days}\" Days");
                return null;
            }

            return cachedData;
        }

        /// <summary>
        /// Gets the Cached ContactProfile
        /// </summary>
        /// <returns>ContactProfile cached Value or Null if no value was set</returns>
        public ContactProfile GetContactProfile()
        {
            var cachedData = _cacheService.Get<RealmContactProfile, ContactProfile>("ContactProfileCacheKey");

            if (cachedData == null)
            {
                StructuredLogger.Debug("No Cache for ContactProfile");
                return null;
            }

            // Same five-day rule and strict comparison as UserData.
            var expiryDate = cachedData.RetrievedAt.Add(UserCacheExpiration);

            if (expiryDate < DateTimeOffset.UtcNow)
            {
                StructuredLogger.Debug($"ContactProfile cache has expired after \"{UserCacheExpiration.Days}\" Days");
                return null;
            }

            return cachedData;
        }

        /// <summary>
        /// Gets the Cached UserExperiencePopupData
        /// </summary>
        /// <returns>UserExperiencePopupData cached Value or null if no values has been set</returns>
        public UserExperiencePopupData GetUserExperiencePopupData()
        {
            // No expiry check, so a stored value is returned however old it is.
            var cachedData = _cacheService.Get<RealmUserExperiencePopupData, UserExperiencePopupData>("UserExperiencePopupCacheKey");

            if (cachedData == null)
            {
                StructuredLogger.Debug("No Cache for UserExperiencePopupData");
            }

            return cachedData;
        }

        /// <summary>
        /// Saves an updated version of the UserExperiencePopupData to the local cache
        /// </summary>
        /// <param name="userExpPopupData">UserExperiencePopupData instance to be cached</param>
        /// <returns>boo indicating whether the save operation was successful</returns>
        public bool SaveUserExperiencePopupData(UserExperiencePopupData userExpPopupData)
        {
            return _cacheService.Save<RealmUserExperiencePopupData, UserExperiencePopupData>(userExpPopupData);
        }

        /// <summary>
        /// Saves an updated version of the UserData to the local cache
        /// </summary>
        /// <param name="data">Instance of an up-to-date instance of UserData</param>
        /// <returns>Bool(Returns a bool that indicates whether the save operation was successful or not)</returns>
        public bool SaveUserData(UserData data)
        {
            return _cacheService.Save<RealmUserData, UserData>(data);
        }

        /// <summary>
        /// Saves an updated version of the ContactProfile to the local cache
        /// </summary>
        /// <param name="profile">Instance of an up-to-date instance of ContactProfile</param>
        /// <returns>Bool(Returns a bool that indicates whether the save operation was successful or not)</returns>
        public bool SaveContactProfile(ContactProfile profile)
        {
            return _cacheService.Save<RealmContactProfile, ContactProfile>(profile);
        }
        
        /// <summary>
        /// Removes the Users Local Cached Data for  UserData and ContactProfile data
        /// </summary>
        /// <returns>Bool(Returns a bool that indicates whether the Remove operation was successful or not)</returns>
        public bool RemoveAllUserInformation()
        {
            // The keys must match the ones used by the Get methods, or stale data would remain.
            var removeUserData = _cacheService.Remove<RealmUserData>("UserDataCacheKey");
            var removeContactProfile = _cacheService.Remove<RealmContactProfile>("ContactProfileCacheKey");

            // The non-short-circuit operator means both removals always run. The result is true
            // only if both succeed.
            return removeUserData & removeContactProfile;
        }
    }
}
