/*
 * Wraps the remote API for user-related data, converting between API models and app models with
 * AutoMapper. The contact profile read returns null when the call fails or carries no value. The
 * user data read resolves its language preference against the supported-language list, falling
 * back to the device language when the server sent none. Writes convert their inputs to raw API
 * models where needed and pass the API's boolean success result straight through.
 */
using AutoMapper;
using Obroria.Internationalization;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Ui.Models;
using StructuredLogging;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Obroria.Ui.Account;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Internationalization;

namespace Obroria.RobotCore.User
{
    public class UserApiRepository : IUserApiRepository
    {
        private readonly ISupportedLanguageRepository _supportedLanguageRepository;
        private readonly IObroriaApi _obroriaApi;
        private readonly IMapper _mapper;
        private readonly ICultureService _cultureService;
        
        public UserApiRepository(
            IObroriaApi obroriaApi,
            IMapper mapper,
            ISupportedLanguageRepository supportedLanguageRepository,
            ICultureService cultureService)
        {
            _supportedLanguageRepository = supportedLanguageRepository;
            _obroriaApi = obroriaApi;
            _mapper = mapper;
            _cultureService = cultureService;
        }

        public async Task<ContactProfile> GetUserContactProfile()
        {
            var apiResult = await _obroriaApi.GetContactProfile();

            // All three checks must pass: a successful call, a present option and a non-null
            // value; any other case yields null instead of a mapped profile.
            if (apiResult.IsSuccess && apiResult.Result.IsSome && apiResult.Result.Value != null)
            {
                return _mapper.Map<ContactProfile>(apiResult.Result.Value);
            }
            
            return null;
        }

        public async Task<UserData> GetUserData()
        {
            var userDataRaw = await _obroriaApi.GetUserData() ;
            // Mapped before the fallback below is applied to the raw model; the LanguagePreference
            // produced by this mapping is overwritten two steps later.
            var userData = _mapper.Map<UserData>(userDataRaw);

            if (string.IsNullOrEmpty(userDataRaw.LanguagePreference))
            {
                // A null or empty server value is replaced with the device language, so, for
                // example, an empty string becomes whatever GetDeviceLanguage reports, and that
                // code is then looked up below.
                userDataRaw.LanguagePreference = _cultureService.GetDeviceLanguage();
            }
            
            // GetLanguageOrDefault turns the language code into the app's language value, which
            // replaces whatever the mapper set.
            userData.LanguagePreference = await _supportedLanguageRepository.GetLanguageOrDefault(userDataRaw.LanguagePreference);

            return userData;
        }

        /// <summary>
        /// Deletes the Users Remote data on the server
        /// </summary>
        /// <returns>Bool(Returns a bool that indicates whether the delete operation was successful or not)</returns>
        public async Task<bool> DeleteUserData()
        {
            return await _obroriaApi.DeleteUserData();
        }
        
        public Task<bool> UpdateProductCardPreference(Dictionary<ProductFamily, CardPreference> newPreference)
        {
            // Transform values to raw models for API consumption
            var payload = new Dictionary<ProductFamily, ProductSummaryCardRaw>();
            // Each family keeps only SortOrder and IsVisible in the raw model; an empty input
            // sends an empty dictionary.
            foreach (var preference in newPreference)
            {
                payload[preference.Key] = new ProductSummaryCardRaw
                {
                    SortOrder = preference.Value.SortOrder,
                    IsVisible = preference.Value.IsVisible,
                };
            }
            
            return _obroriaApi.SaveProductSummaryCardPreferences(payload);
        }
        
        /// <summary>
        /// Save's the users profile
        /// </summary>
        /// <param name="profile"></param>
        /// <returns>bool(Returns a bool that indicates whether the http request was successful or not)</returns>
        public Task<bool> UpdateContactProfile(ContactProfile profile)
        {
            var contactProfileRaw = _mapper.Map<ContactProfileRaw>(profile);

            return _obroriaApi.SaveContactProfile(contactProfileRaw);
        }
        
        public Task<bool> UpdateLanguagePreference(SupportedLanguage language, CancellationToken cancellationToken)
        {
            return _obroriaApi.SaveLanguagePreference(language, cancellationToken);
        }

        public Task<bool> UpdateNotificationPreference(NotificationPreferences notificationPreferences,
            CancellationToken cancellationToken)
        {
            return _obroriaApi.SetNotificationPreferences(notificationPreferences);
        }
    }
}
