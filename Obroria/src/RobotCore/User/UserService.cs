/*
 * Serves the user's data and contact profile from the cache when present, otherwise from the API,
 * and caches what comes back. Each result is pushed into a BehaviorSubject, so subscribers get the
 * latest value at once. Successful updates write the cache and republish; failed ones change
 * nothing locally. The units setting lives in app settings and the feedback popup dates in the
 * cache. RemoveAllUserInformation publishes null to both observables before clearing the cache.
 */
using System;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Obroria.Internationalization;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Internationalization;
using Obroria.Ui.Models;
using Obroria.Utils;
using StructuredLogging;

namespace Obroria.RobotCore.User
{
    /// <summary>
    /// Reads the user's data and contact profile from the cache while it is fresh, otherwise from the
    /// cloud (caching the answer), and publishes the latest of each.
    /// </summary>
    public class UserService : IUserService
    {
        /// <summary>
        /// The feedback popup is offered once the first product has been paired this long ...
        /// </summary>
        public static readonly TimeSpan PopupDelayAfterPairing = TimeSpan.FromDays(7);

        /// <summary>
        /// ... and not again within this time.
        /// </summary>
        public static readonly TimeSpan PopupInterval = TimeSpan.FromDays(90);

        private readonly IUserApiRepository _userApiRepository;
        private readonly IUserCacheRepository _userCacheRepository;
        private readonly IObroriaApi _obroriaApi;
        private readonly ICultureService _cultureService;
        /// <summary>
        /// Starting with null means a new subscriber first sees null, both before data has been
        /// loaded and after removal.
        /// </summary>
        private readonly BehaviorSubject<UserData> _userDataSubject = new BehaviorSubject<UserData>(null);
        private readonly BehaviorSubject<ContactProfile> _contactProfileSubject = new BehaviorSubject<ContactProfile>(null);

        public UserService(IUserApiRepository userApiRepository, IUserCacheRepository userCacheRepository, IObroriaApi obroriaApi, ICultureService cultureService)
        {
            _userApiRepository = userApiRepository;
            _userCacheRepository = userCacheRepository;
            _obroriaApi = obroriaApi;
            _cultureService = cultureService;
        }

        public IObservable<UserData> UserDataObservable => _userDataSubject;

        public IObservable<ContactProfile> ContactProfileObservable => _contactProfileSubject;

        /// <summary>
        /// Until the user picks one, the units follow the country: imperial in the United States,
        /// metric elsewhere.
        /// </summary>
        public UnitsOfMeasure UnitsOfMeasure
        {
            get
            {
                // A stored value that parses to a unit other than NotSet wins; an unset,
                // unparsable or NotSet value falls through to the country rule.
                var stored = Settings.AppSettings.GetValueOrDefault(Settings.CurrentMeasurmentUnitsKey, Settings.CurrentMeasurmentUnitsDefault);
                if (Enum.TryParse(stored, out UnitsOfMeasure units) && units != UnitsOfMeasure.NotSet)
                    return units;
                // The country comes from the last published user data, not the cache, so the
                // device country is used before UserData has run; "us" gives Imperial, "GB" gives
                // Metric.
                var country = _userDataSubject.Value?.CountryIso ?? _cultureService.GetDeviceCountry();
                return string.Equals(country, "US", StringComparison.OrdinalIgnoreCase) ? UnitsOfMeasure.Imperial : UnitsOfMeasure.Metric;
            }
            // Writing NotSet stores "NotSet", which the getter treats as unset.
            set => Settings.AppSettings.AddOrUpdateValue(Settings.CurrentMeasurmentUnitsKey, value.ToString());
        }

        public async Task<UserData> UserData(bool useCache = true)
        {
            // Any non-null cached value is returned and published; whether the cached value is
            // fresh is left to the cache repository.
            var userData = useCache ? _userCacheRepository.GetUserData() : null;
            if (userData == null)
            {
                try
                {
                    userData = await _userApiRepository.GetUserData();
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Error retrieving the user data: {ex}");
                }

                // A failed call and an empty answer both return null without caching or
                // publishing, so observers keep the previous value.
                if (userData == null)
                    return null;
                _userCacheRepository.SaveUserData(userData);
            }

            _userDataSubject.OnNext(userData);
            return userData;
        }

        public async Task<ContactProfile> ContactProfile(bool useCache = true)
        {
            var profile = useCache ? _userCacheRepository.GetContactProfile() : null;
            if (profile == null)
            {
                // Unlike in UserData, an exception from this call is not caught and reaches the
                // caller.
                profile = await _userApiRepository.GetUserContactProfile();
                if (profile == null)
                    return null;
                _userCacheRepository.SaveContactProfile(profile);
            }

            _contactProfileSubject.OnNext(profile);
            return profile;
        }

        /// <summary>
        /// The user's country in lower case, or null when it is not known.
        /// </summary>
        public async Task<string> GetUserRegion()
        {
            var userData = await UserData();
            return userData?.CountryIso?.ToLower();
        }

        public async Task<bool> UpdateContactProfile(ContactProfile profile)
        {
            var isSuccess = await _userApiRepository.UpdateContactProfile(profile);
            if (isSuccess)
            {
                _userCacheRepository.SaveContactProfile(profile);
                _contactProfileSubject.OnNext(profile);
            }

            return isSuccess;
        }

        public async Task<bool> UpdateLanguagePreference(SupportedLanguage language, CancellationToken cancellationToken)
        {
            var isSuccess = await _userApiRepository.UpdateLanguagePreference(language, cancellationToken);
            // Only the published user data is updated locally; if none has been published, the
            // cloud change succeeds but the cache and the observable stay as they are.
            var userData = _userDataSubject.Value;
            if (isSuccess && userData != null)
            {
                // The object held by the subject is changed in place before it is republished.
                userData.LanguagePreference = language;
                _userCacheRepository.SaveUserData(userData);
                _userDataSubject.OnNext(userData);
            }

            return isSuccess;
        }

        public async Task<bool> SaveUserFeedback(string feedback, string logLink)
        {
            var result = await _obroriaApi.SaveUserFeedback(new UserFeedbackPayload { Feedback = feedback, LogLink = logLink });
            return result.IsSuccess;
        }

        public UserExperiencePopupData GetUserExperiencePopupData()
            => _userCacheRepository.GetUserExperiencePopupData() ?? new UserExperiencePopupData();

        public void UpdateUserExperienceEarliestPairDate(DateTimeOffset pairDate)
        {
            var popupData = GetUserExperiencePopupData();
            // The earliest pair date is overwritten with whatever date is passed, even a later
            // one.
            popupData.EarliestDevicePairDate = pairDate;
            _userCacheRepository.SaveUserExperiencePopupData(popupData);
        }

        /// <summary>
        /// True when the popup may be shown now; the showing is then recorded.
        /// </summary>
        public bool CanDisplayUserExperiencePopup()
        {
            var popupData = GetUserExperiencePopupData();
            var now = DateTimeOffset.Now;
            // Example: if the first pairing was 5 days ago, the result is false. If it was 10 days
            // ago and the popup last appeared 30 days ago, the result is false. If the popup last
            // appeared 100 days ago, or never, the result is true.
            if (popupData.EarliestDevicePairDate == null || now - popupData.EarliestDevicePairDate < PopupDelayAfterPairing)
                return false;
            if (popupData.PopupLastAppearedDate != null && now - popupData.PopupLastAppearedDate < PopupInterval)
                return false;

            // Because the time is recorded here, a second call straight afterwards returns false.
            popupData.PopupLastAppearedDate = now;
            _userCacheRepository.SaveUserExperiencePopupData(popupData);
            return true;
        }

        public bool RemoveAllUserInformation()
        {
            // Observers are told the data is gone before the cache is cleared, whatever the
            // removal returns.
            _userDataSubject.OnNext(null);
            _contactProfileSubject.OnNext(null);
            return _userCacheRepository.RemoveAllUserInformation();
        }
    }
}
