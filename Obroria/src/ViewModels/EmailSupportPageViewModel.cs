/*
 * Backs a contact-support form: it holds the chosen topic, device, phone number, comments and
 * support language, checks the required fields on submit, and sends them to the cloud API, falling
 * back to a prefilled email when that fails. The constructor builds observables over the user
 * service, the supported-language service, the things service and the store. They update the
 * view-model's properties only through Rx Do side effects, so they act only while something
 * subscribes to them. LanguageSelectionObservable waits for both the language list and the user
 * data before it picks the language index and builds the warning text. SubmitCommand validates,
 * dispatches loading actions around SendConsumerCareData, and that method calls
 * SendEmailToConsumerCare on any failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.ContactUsPage;
using Obroria.Redux.Actions.Loading;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Support;
using Obroria.RobotCore.User;
using Obroria.Ui;
using Obroria.Ui.Models;
using Obroria.Ui.Modals;
using Obroria.Utils;
using DynamicData;
using PhoneNumbers;
using ReactiveUI;
using StructuredLogging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Obroria.ViewModels
{
    public class EmailSupportPageViewModel : ViewModelBase
    {
        private List<string> _topicList;
        private List<ConnectedDevice> _connectedDevices = new List<ConnectedDevice>();
        /// <summary>
        /// Index into TopicList; the setter and the submit check both treat -1 as no topic chosen.
        /// </summary>
        private int _selectedTopic;
        /// <summary>
        /// Index into ConnectedDevices, read only after IsProductTopicSelected or an
        /// ElementAtOrDefault check.
        /// </summary>
        private int _selectedDevice;
        private bool _productSelectionVisible;
        /// <summary>
        /// Holds the normalized number; assigning the field directly skips the property's
        /// formatting, error flag and change notification.
        /// </summary>
        public string _phoneNumber;
        private string _phoneNumberPlaceholder;
        private List<SupportedContactLanguage> _availablePhoneSupportLanguages;
        private UserData _userData;
        private ContactProfile _contactProfile;
        /// <summary>
        /// Index into AvailablePhoneSupportLanguages, set by LanguageSelectionObservable to the
        /// user's language or to 0.
        /// </summary>
        private int _selectedPhoneSupportLanguageIndex;
        private bool _isMultiplePhoneSupportWarningVisible;
        private string _multiplePhoneSupportWarning;
        /// <summary>
        /// Written in the same Do as AvailablePhoneSupportLanguages but before it, so
        /// GetSupportWarning already sees the country when the language list change fires.
        /// </summary>
        private string _userCountryIso;
        /// <summary>
        /// Upper-cased region of the current UI language, used both to parse typed numbers and to
        /// build the placeholder.
        /// </summary>
        private string _currentRegionCode;
        private string _userComments = "";
        private bool _phoneError = false;
        private bool _topicError = false;
        private bool _commentsError = false;
        private Color _commentsBorderColor = Color.Transparent;
        /// <summary>
        /// Stays false until the first submit, so the property setters raise no error flags while
        /// the form is first being filled in.
        /// </summary>
        private bool startValidation = false;

        private readonly IStringProvider _stringProvider;
        private readonly IThingsService _thingsService;
        private readonly IObroriaApi _obroriaApi;
        private readonly IDeviceInfo _deviceInfo;
        private readonly IConnectivityService _connectivityService;
        private readonly IPhoneNumberService _phoneNumberService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly ISupportedContactLanguageService _supportedContactLanguageService;

        /// <summary>
        /// Localized topic labels; IsProductTopicSelected compares TopicList entries to
        /// PRODUCT_TOPIC by string equality.
        /// </summary>
        private readonly string PRODUCT_TOPIC;
        private readonly string MOBILE_TOPIC;
        private readonly string OTHER_TOPIC;
        public ReactiveCommand<Unit, Unit> SetProductSelectionVisibility;
        public ReactiveCommand<Unit, Unit> SubmitCommand;
        private IModalPresenter _modalPresenter;

        public List<string> TopicList
        {
            set => this.RaiseAndSetIfChanged(ref _topicList, value);
            get => _topicList;
        }

        public int SelectedTopic
        {
            set
            {
                // After the first submit, choosing -1 shows the topic error and any other index
                // clears it.
                TopicError = value == -1 && startValidation;
                this.RaiseAndSetIfChanged(ref _selectedTopic, value);
            }
            get => _selectedTopic;
        }

        public List<ConnectedDevice> ConnectedDevices
        {
            set => this.RaiseAndSetIfChanged(ref _connectedDevices, value);
            get => _connectedDevices;
        }

        public int SelectedDevice
        {
            set => this.RaiseAndSetIfChanged(ref _selectedDevice, value);
            get => _selectedDevice;
        }

        public bool ProductSelectionVisible
        {
            set => this.RaiseAndSetIfChanged(ref _productSelectionVisible, value);
            get => _productSelectionVisible;
        }

        public string UserComments
        {
            set
            {
                // Empty comments flag an error only once a submit has been tried; typing text
                // clears it.
                CommentsError = value.Length == 0 && startValidation;
                this.RaiseAndSetIfChanged(ref _userComments, value);
            }
            get => _userComments;
        }

        public string PhoneNumber
        {
            set
            {
                // The typed text is parsed against the current region and, if it parses, stored in
                // national format; if the parse returns null the raw text is kept.
                string NormalizedValue = value;
                if (!string.IsNullOrEmpty(value))
                {
                    var PhoneNumber = _phoneNumberService.Parse(value, _currentRegionCode);
                    if (PhoneNumber != null)
                    {
                        NormalizedValue = _phoneNumberService.Format(PhoneNumber, PhoneNumberFormat.NATIONAL);
                    }
                }
                // The error flag checks the raw value, so unparseable but non-empty text counts as
                // present.
                PhoneError = string.IsNullOrEmpty(value) && startValidation;
                this.RaiseAndSetIfChanged(ref _phoneNumber, NormalizedValue);
            }
            get => _phoneNumber;
        }

        public string PhoneNumberPlaceholder
        {
            set => this.RaiseAndSetIfChanged(ref _phoneNumberPlaceholder, value);
            get => _phoneNumberPlaceholder;
        }

        public List<SupportedContactLanguage> AvailablePhoneSupportLanguages
        {
            set => this.RaiseAndSetIfChanged(ref _availablePhoneSupportLanguages, value);
            get => _availablePhoneSupportLanguages;
        }

        public UserData UserInformation
        {
            set => this.RaiseAndSetIfChanged(ref _userData, value);
            get => _userData;
        }

        public ContactProfile UserContactProfile
        {
            set => this.RaiseAndSetIfChanged(ref _contactProfile, value);
            get => _contactProfile;
        }

        public int SelectedPhoneSupportLanguageIndex
        {
            set => this.RaiseAndSetIfChanged(ref _selectedPhoneSupportLanguageIndex, value);
            get => _selectedPhoneSupportLanguageIndex;
        }

        public bool IsMultiplePhoneSupportWarningVisible
        {
            set => this.RaiseAndSetIfChanged(ref _isMultiplePhoneSupportWarningVisible, value);
            get => _isMultiplePhoneSupportWarningVisible;
        }

        public string MultiplePhoneSupportWarning
        {
            set => this.RaiseAndSetIfChanged(ref _multiplePhoneSupportWarning, value);
            get => _multiplePhoneSupportWarning;
        }

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }
        public IObservable<(List<SupportedContactLanguage>, UserData)> LanguageSelectionObservable { get; }
        public IObservable<UserData> UserDataObservable { get; }
        public IObservable<ContactProfile> UserContactProfileObservable { get; }
        public IObservable<SupportedContactLanguageResult> AvailableSupportLanguageObservable { get; }
        public IObservable<IEnumerable<ConnectedDevice>> ConnectedDevicesObservable { get; }

        public bool PhoneError
        {
            set {
                this.RaiseAndSetIfChanged(ref _phoneError, value);
            }
            get => _phoneError;
        }

        public bool TopicError
        {
            set => this.RaiseAndSetIfChanged(ref _topicError, value);
            get => _topicError;
        }

        public bool CommentsError
        {
            set
            {
                this.RaiseAndSetIfChanged(ref _commentsError, value);
                // The border colour follows the flag, red on error and transparent otherwise.
                CommentsBorderColor = value ? ObroriaColor.Red : Color.Transparent;
            }
            get => _commentsError;
        }

        public Color CommentsBorderColor
        {
            set => this.RaiseAndSetIfChanged(ref _commentsBorderColor, value);
            get => _commentsBorderColor;
        }

        public EmailSupportPageViewModel(
            IStringProvider stringProvider,
            IDeviceInfo deviceInfo,
            IThingsService thingsService,
            IUserService userService,
            IConnectivityService connectivityService,
            IModalPresenter modalPresenter,
            IObroriaApi obroriaApi,
            IAppStore store,
            IPhoneNumberService phoneNumberService,
            IXamarinFormsDevice xamarinFormsDevice,
            ISupportedContactLanguageService supportedContactLanguageService)
        {
            _stringProvider = stringProvider;
            _thingsService = thingsService;
            _modalPresenter = modalPresenter;
            _obroriaApi = obroriaApi;
            _deviceInfo = deviceInfo;
            _connectivityService = connectivityService;
            _phoneNumberService = phoneNumberService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _supportedContactLanguageService = supportedContactLanguageService;

            PRODUCT_TOPIC = _stringProvider.GetString("contact_us_topic_product");
            MOBILE_TOPIC = _stringProvider.GetString("contact_us_topic_mobile");
            OTHER_TOPIC = _stringProvider.GetString("contact_us_topic_other");
            // Upper-cased to match the upper-case region codes the phone number library uses.
            _currentRegionCode = _stringProvider.CurrentLanguage.Region.ToUpper();

            // Not awaited: the placeholder arrives later, on the main thread, once the background
            // work ends.
            InitPhoneNumberPlacholder(_currentRegionCode);
            // The order here fixes the indexes SelectedTopic refers to, with the product topic at
            // 0.
            TopicList = new List<string>{
                PRODUCT_TOPIC,
                MOBILE_TOPIC,
                OTHER_TOPIC
            };

            AvailableSupportLanguageObservable =
                _supportedContactLanguageService.SupportedContactLanguageObservable
                .Compact()
                .Do(supportedLang => {
                   // Each item's Language is replaced in place by its localized display name, so a
                   // code such as EN becomes the text for the key language_en.
                   List<SupportedContactLanguage> newSupportedLanguages = supportedLang?.Support?.Values.ToList();
                   newSupportedLanguages?.ForEach(item => item.Language = _stringProvider.GetString("language_" + item.Language.ToLower()));
                    _userCountryIso = supportedLang?.CountryIso;
                    AvailablePhoneSupportLanguages = newSupportedLanguages;
                });

            UserContactProfileObservable =
                userService.ContactProfileObservable
                .Compact()
                .Do(profile => {
                    // Setting PhoneNumber prefills the form and passes the stored number through
                    // the setter's normalization.
                    UserContactProfile = profile;
                    PhoneNumber = profile.PhoneNumber;
                });

            UserDataObservable =
                userService.UserDataObservable
                .Compact()
                .Do(userData => UserInformation = userData);

            // WhenAnyValue fires when either property changes; the Where lets through only pairs
            // where both have loaded.
            LanguageSelectionObservable =
               this.WhenAnyValue(
                       x => x.AvailablePhoneSupportLanguages,
                       x => x.UserInformation
                   )
                   .Where(w => w.Item1 != null && w.Item2 != null)
                   .Do(tuple => {
                       var languageSupport = tuple.Item1;
                       var myLang = tuple.Item2.LanguagePreference;
                       // Looks for the user's preferred language among the offered ones. With
                       // offered en and fr and a preference of de, index is -1, so the warning
                       // shows and the first language, en, is selected.
                       var index = languageSupport.FindIndex(w => w.LanguageIso == myLang.Language);
                       IsMultiplePhoneSupportWarningVisible = (index == -1);
                       SelectedPhoneSupportLanguageIndex = index == -1 ? 0 : index;
                       // The warning text is rebuilt on every emission, even when it stays hidden.
                       MultiplePhoneSupportWarning = GetSupportWarning(
                           languageSupport.Select(s => s.Language).ToList());
                   });

            // CombineLatest emits nothing until both the store flag and a language selection have
            // arrived, so the spinner value waits for both; subscribing here also runs
            // LanguageSelectionObservable's side effects.
            LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible)
                .CombineLatest(LanguageSelectionObservable, (loadingSpinner, languageSlection) => loadingSpinner &&
                    languageSlection.Item1 != null &&
                    languageSlection.Item2 != null
                );

            // Each device list update is combined with the picker's visibility, and the devices
            // pass through unchanged.
            ConnectedDevicesObservable = thingsService.ThingsListObservable.CombineLatest(
                    this.WhenAnyValue(vm => vm.ProductSelectionVisible),
                    (devices, productSelectionVisible) =>
                    {
                        // ConnectedDevices is refreshed only while the product picker is hidden,
                        // so the list SelectedDevice indexes stays fixed while the picker is
                        // shown.
                        if (!productSelectionVisible)
                        {
                            ConnectedDevices = devices.ToList();
                        }
                        return devices;
                    }
                );

            SetProductSelectionVisibility = ReactiveCommand.Create(() =>
            {
                // The picker is shown only when the product topic is chosen and at least one
                // device is connected.
                ProductSelectionVisible = IsProductTopicSelected();
            });

            SubmitCommand = ReactiveCommand.CreateFromTask(async () => {
                // From here on, the property setters also keep the error flags up to date as the
                // user edits.
                startValidation = true;
                if (string.IsNullOrEmpty(PhoneNumber)
                    || UserComments.Length == 0
                    || SelectedTopic == -1
                  )
                {
                    // All three flags are set together so every missing field is marked at once,
                    // not only the first one found.
                    PhoneError = string.IsNullOrEmpty(PhoneNumber);
                    TopicError = SelectedTopic == -1;
                    CommentsError = UserComments.Length == 0;
                    return;
                }
                // A language index of -1 ends the submit here without marking any field.
                if (_selectedPhoneSupportLanguageIndex == -1)
                {
                    return;
                }

                // CustomerCareFormSubmitted follows the send whether the API call or the email
                // fallback handled the data.
                store.Dispatch(new LoadingStarted());
                await SendConsumerCareData();
                store.Dispatch(new LoadingComplete());
                store.Dispatch(new CustomerCareFormSubmitted());
            });
        }

        private async Task SendConsumerCareData()
        {
            var subject = _stringProvider.GetString("contact_us_email_subject");

            string thingName = null;
            // ElementAtOrDefault returns null for an out-of-range index, so the product case holds
            // only when SelectedDevice points at a real device; the same flag is passed to the
            // fallback, which indexes with it.
            var isProductTopicSelected = IsProductTopicSelected() &&
                                         ConnectedDevices.ElementAtOrDefault(SelectedDevice) != null;

            if (isProductTopicSelected)
            {
                var selectedDevice = ConnectedDevices[SelectedDevice];
                thingName = selectedDevice.ThingName;
            }

            // Any exception in this block, including the language lookup, leads to the e-mail
            // fallback, and so does a call the cloud does not take.
            try
            {
                var selectedPhoneSupportLanguage = AvailablePhoneSupportLanguages[SelectedPhoneSupportLanguageIndex];
                // Topic falls back to OTHER_TOPIC for an out-of-range index, and Country falls
                // back to the region of the language preference when CountryIso is null.
                var customerCareEmailPayload = new CustomerCareEmailPayload
                {
                    Topic = TopicList.ElementAtOrDefault(SelectedTopic) ?? OTHER_TOPIC,
                    Country = (UserInformation.CountryIso ?? UserInformation.LanguagePreference?.Region),
                    LanguageIso = selectedPhoneSupportLanguage.LanguageIso,
                    PhoneNumber = PhoneNumber,
                    AppVersion = _deviceInfo.AppVersion + " (" + _deviceInfo.AppBuild + ")",
                    ThingName = thingName,
                    MobileOS = _deviceInfo.Os,
                    MobileOsVersion = _deviceInfo.OsVersion,
                    MobileModelNumber = _deviceInfo.PhoneModel,
                    MobileType = DeviceInfo.Idiom.ToString(),
                    Subject = subject,
                    Comment = UserComments
                };

                // A false result becomes an exception so it takes the same email fallback as a
                // thrown error.
                if (!await _obroriaApi.SendConsumerCareData(customerCareEmailPayload))
                {
                    throw new Exception("Customer care data not sent");
                }
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Sending email{e}");
                await SendEmailToConsumerCare(isProductTopicSelected);
            }
        }

        /// <summary>
        /// Builds a plain-text report from the contact profile, device info, chosen language and,
        /// for the product topic, the selected device, then opens the mail composer when online or
        /// shows an error modal when offline.
        /// </summary>
        private async Task SendEmailToConsumerCare(bool isProductTopicSelected)
        {
            // The recipient comes from the chosen support language, so each language can route to
            // its own address. With no language loaded or chosen the mail has no recipient.
            var selectedPhoneSupportLanguage = AvailablePhoneSupportLanguages?.ElementAtOrDefault(SelectedPhoneSupportLanguageIndex);
            var emailAddress = selectedPhoneSupportLanguage?.Email;
            var subject = _stringProvider.GetString("contact_us_email_subject");
            var pleaseDoNotEditBody = _stringProvider.GetString("contact_us_email_please_do_not_edit");
            var commentBody = _stringProvider.GetString("contact_us_email_body");

            var body = _stringProvider.GetString("contact_us_email_please_do_not_edit") + "\n";
            // The profile and user fields use null-conditional access, so a missing profile leaves
            // those entries blank instead of throwing.
            body +=
"Failed to send data to Platform- \n" +
"User ID: " + UserContactProfile?.Email +
"\nUser Name: " + UserContactProfile?.FirstName + " " + UserContactProfile?.LastName +
"\nUser Phone Number: " + UserContactProfile?.PhoneNumber +
"\nCountry: " + (UserInformation?.CountryIso ?? UserInformation?.LanguagePreference?.Region) +
" \nSupport Language: " + selectedPhoneSupportLanguage?.LanguageIso +
" \nPhone Model: " + _deviceInfo?.PhoneModel +
"\nPhone OS: " + _deviceInfo.Os + " " + _deviceInfo.OsVersion +
"\nApp Version: " + _deviceInfo.AppVersion + " (" + _deviceInfo.AppBuild + ")" +
"\nPhone Type: " + DeviceInfo.Idiom.ToString() +
"\n";

            // The flag is true only when the caller found SelectedDevice in range, which makes
            // this direct index safe to reach.
            if (isProductTopicSelected)
            {
                var selectedDevice = ConnectedDevices[SelectedDevice];
                body +=
"Product Name: " + selectedDevice.Name +
"\nProduct Firmware Version: " + selectedDevice.FirmwareWifiVersion +
"\nModel Numer: " + selectedDevice.ModelNumber +
"\nSerial Number: " + selectedDevice.SerialNumber +
"\nThing Name/DUID: " + selectedDevice.ThingName +
"\n";
            }

            // The user's comments always come last, after the optional device section.
            body += "Comments: " + UserComments;
            try
            {
                // The recipient list holds a single entry, which is null when no support language
                // was found.
                EmailMessage emailMessage = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = new List<string> { emailAddress }
                };

                // Offline, no composer opens; the user sees the warning modal instead and the
                // report is not kept.
                if (_connectivityService.IsNetworkConnected())
                {
                    // The compose task is not awaited, so this method returns without waiting for
                    // the composer.
                    Email.ComposeAsync(emailMessage);
                }
                else
                {
                    ModalOptions modalOptions = new ModalOptions()
                    {
                        ModalKey = "LandingPageErrorModal",
                        TitleToken = "error_dialog_title",
                        BodyToken = "landing_page_error_header",
                        OptionsTokens = new string[] { "ok_button" },
                        ModalIcon = "icon_warning_critical"
                    };
                    await _modalPresenter.PresentMultiOptionModal(modalOptions);
                }
            }
            catch (Exception e)
            {
                StructuredLogger.Error($"Failed to log data / send email to customer care: {e}");
            }
        }

        /// <summary>
        /// The first check also handles -1 and other out-of-range indexes, because
        /// ElementAtOrDefault gives null there, before the direct index on the next line.
        /// </summary>
        private bool IsProductTopicSelected()
        {
            return TopicList.ElementAtOrDefault(SelectedTopic) != null
                    && TopicList[SelectedTopic] == PRODUCT_TOPIC
                    && ConnectedDevices.Any();
        }

        /// <summary>
        /// Runs on a pool thread: it takes the region's example number, formats it nationally and
        /// turns every digit into x, so (201) 555-0123 becomes (xxx) xxx-xxxx.
        /// </summary>
        private Task InitPhoneNumberPlacholder(string regionCode) => Task.Run(() =>
        {
            var phoneNumber = _phoneNumberService.GetExampleNumber(regionCode);
            Regex regex = new Regex(@"\d");
            string formatedNumber = regex.Replace(_phoneNumberService.Format(phoneNumber, PhoneNumberFormat.NATIONAL), "x");
            // The property raises change notifications the UI binds to, so the write is sent to
            // the main thread.
            _xamarinFormsDevice.BeginInvokeOnMainThread(() => PhoneNumberPlaceholder = formatedNumber);
        });

        private string GetSupportWarning(List<string> availableLanguages)
        {
            // The "not available" text is used when the country is missing or the list is empty.
            if (string.IsNullOrEmpty(_userCountryIso) || availableLanguages.Count == 0)
            {
                return _stringProvider.GetString("phone_support_data_not_available");
            }
            var country = _stringProvider.GetString("country_"+ _userCountryIso.ToLower());
            // The resource key depends on the number of languages, so two languages select
            // phone_support_warning_in_2_language, and that string needs one slot for the country
            // and one for each language.
            var res = _stringProvider.GetString(string.Format("phone_support_warning_in_{0}_language", availableLanguages.Count));
            // Country first, then the languages in list order, giving the slots {0} for the
            // country and {1} onward for the languages.
            var s = new[]{ country }.Concat(availableLanguages).ToArray();
           // The string array is passed as the params object array through array covariance, so
           // each element fills its own format slot instead of the whole array filling {0}.
           return string.Format(
               res,
               s
           );
        }
    }
}
