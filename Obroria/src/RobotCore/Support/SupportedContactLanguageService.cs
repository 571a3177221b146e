/*
 * Finds the support contact information for the user's country and publishes each result through a
 * BehaviorSubject. The constructor loads the bundled JSON for the current language's region.
 * GetSupportInformationForCountry works out a country code and serves it from the cache when it
 * can. On a cache miss it publishes the bundled JSON for that code, then asks the API, caches a
 * complete reply, and falls back to the "us" reply when no support data comes back. Reading the
 * observable property starts a fresh lookup each time and hands subscribers the subject on the
 * main thread scheduler.
 */
using System;
using System.Reflection;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Obroria.Persistence;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Utils;
using Newtonsoft.Json;
using Obroria.RobotCore.User;
using Obroria.Internationalization;
using Xamarin.Essentials;
using ReactiveUI;
using Obroria.Ui.Models;
using StructuredLogging;


namespace Obroria.RobotCore.Support
{
    public class SupportedContactLanguageService : ISupportedContactLanguageService
    {
        /// <summary>
        /// Starts with null, so the subject's first value is null until the constructor's embedded
        /// load succeeds.
        /// </summary>
        BehaviorSubject<SupportedContactLanguageResult> _supportedContactLanguageSubject = new BehaviorSubject<SupportedContactLanguageResult>(null);
        ISupportedContactLanguageCacheRepository _supportLanguageCacheRepository;
        IObroriaApi _obroriaApi;
        private readonly IUserService _userService;
        private readonly IStringProvider _strinProvider;
        private readonly IEmbeddedResourceService _embeddedResourceService;

        public SupportedContactLanguageService(
            ISupportedContactLanguageCacheRepository supportLanguageCacheRepository,
            IObroriaApi obroriaApi,
            IUserService userService,
            IStringProvider stringProvider,
            IEmbeddedResourceService embeddedResourceService)
        {
            _supportLanguageCacheRepository = supportLanguageCacheRepository;
            _obroriaApi = obroriaApi;
            _userService = userService;
            _strinProvider = stringProvider;
            _embeddedResourceService = embeddedResourceService;
            // Loads bundled data before any lookup, so the subject holds a value for the current
            // language's region as soon as construction finishes.
            LoadSupportInformationFromEmbeddedResource(_strinProvider.CurrentLanguage.Region);
        }
        
        public async Task<SupportedContactLanguageResult> GetSupportInformationForCountry()
        {
            SupportedContactLanguageResult sr = null;

            // languageCode holds the lowercased region of the current language and is the fallback
            // country code.
            string region = string.Empty, languageCode = _strinProvider.CurrentLanguage.Region.ToLower();

            try
            {
                var userData = await _userService.UserData();
                var contactProfile = await _userService.ContactProfile(true);

                // Account country first, then the contact profile's bill-to country, lowercased.
                // For example, CountryIso "DE" gives "de".
                region = (userData?.CountryIso ?? contactProfile?.BillToAddress?.CountryCode)?.ToLower();

                // When both sources are missing or blank, the current language's region is used,
                // so "fr" for a French region.
                if (string.IsNullOrWhiteSpace(region))
                {
                    StructuredLogger.Trace($"User doesn't have a country... Falling back to current language dialect: {languageCode}");
                    region = languageCode;
                }

                StructuredLogger.Debug("Retrieving phone support information from cache...");

                // A cache hit is published and returned at once, and the API is not called.
                var cachedSupportedContactLanguageResult = _supportLanguageCacheRepository.GetSupportInformation(region);
                if (cachedSupportedContactLanguageResult != null)
                {
                    _supportedContactLanguageSubject.OnNext(cachedSupportedContactLanguageResult);
                    return cachedSupportedContactLanguageResult;
                }
                // On a cache miss the bundled data is published first, so subscribers get a value
                // before the API replies.
                LoadSupportInformationFromEmbeddedResource(region);
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Failed to load phone support infromation from cache: {e}");
            }

            try
            {
                // Region can still be empty here if an exception was thrown before it was
                // assigned, for example by UserData.
                if (string.IsNullOrWhiteSpace(region))
                {
                    StructuredLogger.Trace($"Failed to retrieve country from user's data... Falling back to current language dialect: {languageCode}");
                    region = languageCode;
                }

                StructuredLogger.Debug($"Retrieving support information for {region} from cloud...");
                sr = await _obroriaApi.GetPhoneSupportInformation(region);

                // Only a reply with CountryIso, Support and Country all present is cached. A null
                // reply, or one without Support, is replaced by the "us" reply, which is not
                // cached. A reply with Support but missing CountryIso or Country is published
                // without caching.
                if (sr?.CountryIso != null && sr?.Support != null && sr?.Country != null)
                {
                    _supportLanguageCacheRepository.SaveSupportInformation(sr);
                }
                else if (sr?.Support == null)
                {
                    sr = await _obroriaApi.GetPhoneSupportInformation("us");
                }

                // Whatever sr holds, including null, is pushed to the subject.
                _supportedContactLanguageSubject.OnNext(sr);
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Failed to retrieve phone support information from cloud: {e}");
            }

            // Returns null when the API call threw or the reply was null.
            return sr;
        }

        public IObservable<SupportedContactLanguageResult> SupportedContactLanguageObservable
        {
            get
            {
                // Each property read starts a new lookup without awaiting it; its exceptions are
                // caught inside the method.
                _ = GetSupportInformationForCountry();
                // The BehaviorSubject replays its latest value to each new subscriber, and
                // delivery happens on RxApp.MainThreadScheduler.
                return _supportedContactLanguageSubject
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Compact()
                    .AsObservable();
            }
        }

        /// <summary>
        /// Reads the "Support.{country}.json" resource from the "Obroria" assembly. Any exception
        /// is logged and the subject keeps its current value.
        /// </summary>
        void LoadSupportInformationFromEmbeddedResource(string country)
        {
            try
            {
                var assembly = Assembly.Load(new AssemblyName("Obroria"));
                // The country is inserted into the resource name as given: the constructor passes
                // the region unchanged, while GetSupportInformationForCountry passes the
                // lowercased code.
                var json = _embeddedResourceService.GetEmbeddedResourceString(assembly, $"Support.{country}.json");

                var supportInformationResult = JsonConvert.DeserializeObject<SupportedContactLanguageResult>(json);
                _supportedContactLanguageSubject.OnNext(supportInformationResult);
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Could not retrieve support information from embedded resources: {e}");
            }
        }

    }
}
