/*
 * Holds the state of an account information form built on ReactiveUI, where most bindable
 * properties raise change notifications through RaiseAndSetIfChanged and several setters recompute
 * validity flags as values arrive. The constructor reads the country list and texts from the
 * string provider, starts the profile request and exposes its result as UserContactInfoObservable,
 * whose handler fills the form on the main thread scheduler once something subscribes. Choosing a
 * country rebuilds the state list, the postal code mask and the keyboard from the static
 * postalCodeMasks table. SaveChangesCommand turns on error display and checks the fields. It then
 * either sends a new ContactProfile to UpdateContactProfile or raises FormErrorEvent for the first
 * failing section. Gender buttons toggle through SetGenderButtonStyles, which keeps the two button
 * styles and SelectedGender in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.AccountSettings;
using Obroria.Redux.Actions.Users;
using Obroria.RobotCore;
using Obroria.Ui.Modals;
using Obroria.Utils;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.User;
using Obroria.Ui.Models;
using ReactiveUI;
using Xamarin.Forms;
using System.Reactive.Threading.Tasks;

namespace Obroria.Ui.Account
{
    public class AccountInformationViewModel : ReactiveObject
    {
        /// <summary>
        /// Command fields are assigned once in the constructor. ChangePasswordCommand dispatches
        /// OpenChangePasswordPage to the store, and the two gender commands call
        /// SetGenderButtonStyles with isPreviouslySelected true so a second tap clears the choice.
        /// </summary>
        public ReactiveCommand<Unit, Unit> ChangePasswordCommand;
        public ReactiveCommand<Unit, Unit> SaveChangesCommand;
        public ReactiveCommand<Unit, Unit> FemaleSelectedCommand;
        public ReactiveCommand<Unit, Unit> MaleSelectedCommand;
        /// <summary>
        /// Built in the constructor from the profile request. Its Do handler fills the form, so
        /// nothing is loaded into the properties until a subscriber attaches, and each extra
        /// subscription runs that handler again.
        /// </summary>
        public IObservable<ContactProfile> UserContactInfoObservable { get; set; }

        /// <summary>
        /// Set true in the constructor before the profile request and around a save; cleared by the
        /// profile handler and after UpdateContactProfile returns.
        /// </summary>
        private bool _loadingSpinnerIsVisible;
        public bool LoadingSpinnerIsVisible
        {
            get => _loadingSpinnerIsVisible;
            set => this.RaiseAndSetIfChanged(ref _loadingSpinnerIsVisible, value);
        }

        /// <summary>
        /// True when the profile request produced null; in that case the form fields keep their
        /// defaults and analytics records the failure.
        /// </summary>
        private bool _showProfileError;
        public bool ShowProfileError
        {
            get => _showProfileError;
            set => this.RaiseAndSetIfChanged(ref _showProfileError, value);
        }

        /// <summary>
        /// Sections reported by FormErrorEvent after a failed save. Only one value is raised per
        /// attempt, chosen in the order name, address line, city, country, postal code, phone.
        /// </summary>
        public enum FormError
        {
            AccountInfoError,
            AddressError,
            CityError,
            CountryError,
            PostalError,
            PhoneError
        }

        public delegate void OnFormErrorEventAction(FormError error);

        /// <summary>
        /// Raised only by SaveChangesCommand when validation fails; the invocation is skipped when
        /// no handler is attached.
        /// </summary>
        public event OnFormErrorEventAction FormErrorEvent;

        private readonly IStringProvider _stringProvider;
        private readonly ICultureService _cultureService;
        private readonly IUserService _userService;
        private readonly IModalPresenter _modalPresenter;
        private readonly IPhoneNumberService _phoneNumberService;
        /// <summary>
        /// Raw country list text from the string provider, parsed once into CountriesList in the
        /// constructor.
        /// </summary>
        private readonly string countriesString;
        /// <summary>
        /// Fallback state used when no state is selected. The constructor sets its abbreviation and
        /// name to empty strings, so a saved address without a state carries an empty StateCode.
        /// </summary>
        public AddressStateOrCountry statesNotAvailable = new AddressStateOrCountry();
        /// <summary>
        /// Stays false until the first save attempt. Until then the name, address and city setters
        /// record validity but keep their error flags off, so an empty field loaded from the
        /// profile shows no error.
        /// </summary>
        private bool startCheckingValidation;
        /// <summary>
        /// Button styles taken from application resources in the constructor and swapped between
        /// the female and male buttons by SetGenderButtonStyles.
        /// </summary>
        private readonly Style _buttonSelectedStyle;
        private readonly Style _buttonUnSelectedStyle;
        /// <summary>
        /// An empty value counts as valid because the field is optional. Any other value must pass
        /// the phone service check and be shorter than 40 characters, so a 40-character string
        /// fails even if the service accepts it.
        /// </summary>
        private bool IsPossiblePhoneNumber(string value)
        {
            if (value.Length == 0)
            {
                return true;                //valid phone number because phone number optional
            }
            else
            {
                return _phoneNumberService.IsViablePhoneNumber(value) && value.Length < 40;
            }
        }

        /// <summary>
        /// Texts put into PostalCodeError on save: the first when the trimmed postal code is empty,
        /// the second otherwise.
        /// </summary>
        private readonly string _postalCodeRequiredErrorText;
        private readonly string _postalCodeInvalidErrorText;

        /// <summary>
        /// Billing address as loaded from the profile, or an empty BillToAddress when the profile
        /// had none. SaveChangesCommand compares the form against it through DidAddressChange to
        /// decide whether country and state must be checked.
        /// </summary>
        private BillToAddress _originalAddress;
        public BillToAddress OriginalAddress
        {
            get => _originalAddress;
            set => this.RaiseAndSetIfChanged(ref _originalAddress, value);
        }

        private bool _showFirstNameError;
        private bool _validFirstName;
        public bool ShowFirstNameError
        {
            get => _showFirstNameError;
            set => this.RaiseAndSetIfChanged(ref _showFirstNameError, value);
        }
        public bool ValidFirstName
        {
            get => _validFirstName;
            set => this.RaiseAndSetIfChanged(ref _validFirstName, value);
        }


        /// <summary>
        /// The setter updates ValidFirstName and ShowFirstNameError before storing the value, so
        /// both flags follow every edit. LastName, Address1 and City use the same pattern.
        /// </summary>
        private string _firstName;
        public string FirstName
        {
            get => _firstName;
            set
            {
                ValidFirstName = ValidationUtils.IsNotNullOrEmpty(value);
                ShowFirstNameError = !ValidFirstName && startCheckingValidation;
                this.RaiseAndSetIfChanged(ref _firstName, value);
            }
        }

        private bool _showLastNameError;
        private bool _validLastName;
        public bool ShowLastNameError
        {
            get => _showLastNameError;
            set => this.RaiseAndSetIfChanged(ref _showLastNameError, value);
        }
        public bool ValidLastName
        {
            get => _validLastName;
            set => this.RaiseAndSetIfChanged(ref _validLastName, value);
        }

        private string _lastName;
        public string LastName
        {
            get => _lastName;
            set
            {
                ValidLastName = ValidationUtils.IsNotNullOrEmpty(value);
                ShowLastNameError = !ValidLastName && startCheckingValidation;
                this.RaiseAndSetIfChanged(ref _lastName, value);
            }
        }

        /// <summary>
        /// Shown and sent back in the saved profile, but not validated here.
        /// </summary>
        private string _email;
        public string Email
        {
            get => _email;
            set => this.RaiseAndSetIfChanged(ref _email, value);
        }
        
        private bool _validAddress1;
        public bool ValidAddress1
        {
            get => _validAddress1;
            set => this.RaiseAndSetIfChanged(ref _validAddress1, value);
        }
        
        private bool _showAddress1Error;
        public bool ShowAddress1Error
        {
            get => _showAddress1Error;
            set => this.RaiseAndSetIfChanged(ref _showAddress1Error, value);
        }
        private string _address1;
        public string Address1
        {
            get => _address1;
            set
            {
                ValidAddress1 = ValidationUtils.IsNotNullOrEmpty(value);
                ShowAddress1Error = !ValidAddress1 && startCheckingValidation;
                this.RaiseAndSetIfChanged(ref _address1, value);
            }
        }

        /// <summary>
        /// The second address line has no validation and takes no part in the save checks, though
        /// DidAddressChange compares it.
        /// </summary>
        private string _address2;
        public string Address2
        {
            get => _address2;
            set => this.RaiseAndSetIfChanged(ref _address2, value);
        }


        private bool _showCityError;
        public bool ShowCityError
        {
            get => _showCityError;
            set => this.RaiseAndSetIfChanged(ref _showCityError, value);
        }

       private bool _validCity;
        public bool ValidCity
        {
            get => _validCity;
            set => this.RaiseAndSetIfChanged(ref _validCity, value);
        }
        
        private string _city;
        public string City
        {
            get => _city;
            set
            {
                ValidCity = ValidationUtils.IsNotNullOrEmpty(value);
                ShowCityError = !ValidCity && startCheckingValidation;
                this.RaiseAndSetIfChanged(ref _city, value);
            }
        }

        /// <summary>
        /// Picker borders stay transparent until a save with a changed address finds no selected
        /// country or state, when they turn red.
        /// </summary>
        Color _countryPickerBorderColor = Color.Transparent;

        public Color CountryPickerBorderColor
        {
            get => _countryPickerBorderColor;
            set => this.RaiseAndSetIfChanged(ref _countryPickerBorderColor, value);
        }

        Color _statePickerBorderColor = Color.Transparent;

        public Color StatePickerBorderColor
        {
            get => _statePickerBorderColor;
            set => this.RaiseAndSetIfChanged(ref _statePickerBorderColor, value);
        }

        /// <summary>
        /// Parsed once in the constructor. SelectedCountryIndex indexes into it and the profile
        /// handler searches it by abbreviation.
        /// </summary>
        private List<AddressStateOrCountry> _countriesList;
        public List<AddressStateOrCountry> CountriesList
        {
            get => _countriesList;
            set => this.RaiseAndSetIfChanged(ref _countriesList, value);
        }

        /// <summary>
        /// Replaced each time a valid country index is set.
        /// </summary>
        private List<AddressStateOrCountry> _statesList;
        public List<AddressStateOrCountry> StatesList
        {
            get => _statesList;
            set => this.RaiseAndSetIfChanged(ref _statesList, value);
        }

        /// <summary>
        /// Starts numeric and is switched by SelectedCountryIndex when the chosen country has an
        /// entry in postalCodeMasks.
        /// </summary>
        private Keyboard _postalCodeKeyboard = Keyboard.Numeric;
        public Keyboard PostalCodeKeyboard
        {
            get => _postalCodeKeyboard;
            set => this.RaiseAndSetIfChanged(ref _postalCodeKeyboard, value);
        }

        private int _selectedCountryIndex;
        public int SelectedCountryIndex
        {
            get => _selectedCountryIndex;
            set
            {
                // An index outside CountriesList, such as the -1 from a failed FindIndex, skips
                // the rebuild below but is still stored. StatesList, the mask and
                // SelectedCountryCode then stay as they were.
                if (CountriesList != null && value >= 0 && value < CountriesList.Count)
                {
                    var selectedItem = CountriesList[value];
                    // The states resource key is built from the lowercase abbreviation; for
                    // example, an abbreviation of "US" reads the key account_info_states_list_us.
                    var statesString = _stringProvider.GetString("account_info_states_list_" + selectedItem.Abbreviation.ToLower());
                    StatesList = StringsParserUtils.GetStateOrCountryListFromString(statesString);
                    // The state picker is hidden when the parsed list contains an entry named
                    // None. ShowState also gates the missing-state error during save.
                    ShowState = !StatesList.Any(state => state.Name == "None");

                    // The lowercase code is also the key into postalCodeMasks, so "CA" selects the
                    // "ca" entry.
                    SelectedCountryCode = _countriesList[value].Abbreviation.ToLower();
                    
                    // A country with a mask clears any typed postal code and sets the mask. A
                    // letter anywhere in the mask, as in "L0L 0L0", gives a capitalizing keyboard,
                    // while an all-digit mask like "00000" gives the numeric one. A country
                    // without an entry leaves PostalCode, PostalCodeMask and the keyboard
                    // unchanged.
                    if (postalCodeMasks.TryGetValue(SelectedCountryCode, out Masking mask)){
                        PostalCode = String.Empty;
                        PostalCodeMask = mask;
                        PostalCodeKeyboard = Regex.IsMatch(mask.Mask, @"[A-Za-z]+") ? Keyboard.Create(KeyboardFlags.CapitalizeCharacter) : Keyboard.Numeric;
                    }
                }

                // The rebuild above runs on every valid assignment, even when the index does not
                // change, because it comes before RaiseAndSetIfChanged.
                this.RaiseAndSetIfChanged(ref _selectedCountryIndex, value);
            }
        }

        private string _selectedCountryCode;
        public string SelectedCountryCode
        {
            get => _selectedCountryCode;
            set => this.RaiseAndSetIfChanged(ref _selectedCountryCode, value);
        }

        /// <summary>
        /// Null until a country with an entry in postalCodeMasks is chosen; while it is null,
        /// SaveChangesCommand reports no postal code error.
        /// </summary>
        private Masking _postalCodeMask;
        public Masking PostalCodeMask
        {
            get => _postalCodeMask;
            set => this.RaiseAndSetIfChanged(ref _postalCodeMask, value);
        }

        private bool _isPhoneNumberHasError;
        public bool IsPhoneNumberHasError
        {
            get => _isPhoneNumberHasError;
            set => this.RaiseAndSetIfChanged(ref _isPhoneNumberHasError, value);
        }

        private bool _isPostalCodeHasError;
        public bool IsPostalCodeHasError
        {
            get => _isPostalCodeHasError;
            set => this.RaiseAndSetIfChanged(ref _isPostalCodeHasError, value);
        }

        /// <summary>
        /// Chosen on each save attempt, whether or not IsPostalCodeHasError is set.
        /// </summary>
        private string _postalCodeError;
        public string PostalCodeError
        {
            get => _postalCodeError;
            set => this.RaiseAndSetIfChanged(ref _postalCodeError, value);
        }


        /// <summary>
        /// Index into StatesList. The profile handler sets it only after SelectedCountryIndex has
        /// rebuilt that list, and -1 means no matching state.
        /// </summary>
        private int _selectedStateIndex;
        public int SelectedStateIndex
        {
            get => _selectedStateIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedStateIndex, value);
        }

        /// <summary>
        /// Starts as an empty string, and the profile handler also substitutes an empty string for
        /// a missing postal code.
        /// </summary>
        private string _postalCode = string.Empty;
        public string PostalCode
        {
            get => _postalCode;
            set => this.RaiseAndSetIfChanged(ref _postalCode, value);
        }


        private string _phoneNumber;
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                // The error flag is computed through IsPossiblePhoneNumber before the value is
                // stored. Unlike the name fields it is not gated by startCheckingValidation, so an
                // invalid loaded number is flagged right away.
                IsPhoneNumberHasError = !IsPossiblePhoneNumber(value);
                this.RaiseAndSetIfChanged(ref _phoneNumber, value);
            }
        }

        /// <summary>
        /// Within this class it changes only through the profile handler and SetGenderButtonStyles,
        /// which keeps it matched with the two button styles.
        /// </summary>
        private Gender _selectedGender;
        public Gender SelectedGender
        {
            get => _selectedGender;
            set => this.RaiseAndSetIfChanged(ref _selectedGender, value);
        }

        private Style _femaleButtonStyle;
        public Style FemaleButtonStyle
        {
            get => _femaleButtonStyle;
            set => this.RaiseAndSetIfChanged(ref _femaleButtonStyle, value);
        }

        private Style _maleButtonStyle;
        public Style MaleButtonStyle
        {
            get => _maleButtonStyle;
            set => this.RaiseAndSetIfChanged(ref _maleButtonStyle, value);
        }


        /// <summary>
        /// Defaults to today's date until a birthday is loaded or picked. BirthdayExists, not this
        /// value, decides whether a birth date is saved.
        /// </summary>
        private DateTime _birthdayDateTime = DateTime.Today;
        private string _birthdayString;
        private string _cultureDateFormat;
        /// <summary>
        /// Backing field of ShowCountryError.
        /// </summary>
        private bool _showAddressError;

        public string BirthdayString
        {
            get => _birthdayString;
            set => this.RaiseAndSetIfChanged(ref _birthdayString, value);
        }
        public DateTime BirthdayDateTime
        {
            get => _birthdayDateTime;
            set
            {
                // Any assignment, including one from a date picker, marks the birthday as present
                // and reformats BirthdayString with CultureDateFormat.
                BirthdayExists = true;
                BirthdayString = value.ToString(CultureDateFormat);
                this.RaiseAndSetIfChanged(ref _birthdayDateTime, value);
            }
        }

        public string CultureDateFormat
        {
            get
            {
                // Filled lazily from the culture service on the first read while empty. A value
                // set through the setter is kept and used instead.
                if (string.IsNullOrEmpty(_cultureDateFormat))
                {
                    _cultureDateFormat = _cultureService.GetCultureInfo().GetDateShortFormatPattern();
                }
                return _cultureDateFormat;
            }
            set => this.RaiseAndSetIfChanged(ref _cultureDateFormat, value);
        }

        public bool ShowCountryError
        {
            get => _showAddressError;
            set => this.RaiseAndSetIfChanged(ref _showAddressError, value);
        }

        private bool _birthdayExists = false;

        public bool BirthdayExists
        {
            get => _birthdayExists;
            // Switches LabelTextColor to black once a birthday exists and back to the app gray
            // when it is cleared.
            set
            {
                if (value)
                {
                    LabelTextColor = Color.Black;
                }
                else
                {
                    LabelTextColor = ObroriaColor.Gray;
                }
                this.RaiseAndSetIfChanged(ref _birthdayExists, value);
            }
        }

        private Color _labelTextColor = ObroriaColor.Gray;

        public Color LabelTextColor
        {
            get => _labelTextColor;
            set => this.RaiseAndSetIfChanged(ref _labelTextColor, value);
        }

        /// <summary>
        /// The state picker stays hidden until a country is selected whose state list has no entry
        /// named None.
        /// </summary>
        private bool _showState = false;
        public bool ShowState
        {
            get => _showState;
            set => this.RaiseAndSetIfChanged(ref _showState, value);
        }


        public AccountInformationViewModel(IAppStore store,
            IStringProvider stringProvider,
            ICultureService cultureService,
            IUserService userService,
            IModalPresenter modalPresenter,
            IAnalyticsService analyticsService,
            IPhoneNumberService phoneNumberService
        )
        {
            _stringProvider = stringProvider;
            _cultureService = cultureService;
            _userService = userService;
            _modalPresenter = modalPresenter;
            _phoneNumberService = phoneNumberService;

            // If the first lookup throws, both styles stay null. If only the second throws, the
            // unselected style stays null.
            try
            {
                _buttonSelectedStyle = (Style)Xamarin.Forms.Application.Current.Resources["Adaptive_Button_Primary"];
                _buttonUnSelectedStyle = (Style)Xamarin.Forms.Application.Current.Resources["Adaptive_Button_Secondary_Cyan_Border"];
            }
            catch (Exception)
            {
            }
            MaleButtonStyle = _buttonUnSelectedStyle;
            FemaleButtonStyle = _buttonUnSelectedStyle;
            // Strings are read once here. The country list is parsed into CountriesList before the
            // profile request, because the profile handler looks the saved country up in it.
            countriesString = _stringProvider.GetString("account_info_countries_list");
            
            BirthdayString = _stringProvider.GetString("account_info_birthday_placeholder");
            _postalCodeRequiredErrorText = _stringProvider.GetString("field_required_error");
            _postalCodeInvalidErrorText = _stringProvider.GetString("account_info_invalid_postal_code");

            CountriesList = StringsParserUtils.GetStateOrCountryListFromString(countriesString).ToList();
            statesNotAvailable.Abbreviation = string.Empty;
            statesNotAvailable.Name = string.Empty;

            // The spinner shows from here until the profile handler runs.
            LoadingSpinnerIsVisible = true;
            // The request is made here in the constructor. UserContactInfoObservable wraps the
            // returned task and moves its result onto the main thread scheduler before the handler
            // touches bindable properties.
            var profileTask = _userService.ContactProfile(true);
            UserContactInfoObservable = profileTask.ToObservable().ObserveOn(RxApp.MainThreadScheduler).Do(contactProfile =>
            {
                LoadingSpinnerIsVisible = false;
                // A null profile sets ShowProfileError, records an error and an event with
                // analytics, and leaves every field untouched.
                ShowProfileError = contactProfile == null;
                if (ShowProfileError)
                {
                    analyticsService.TrackError(new AccountAccessException(AnalyticsConstants.AccountInformationPage.AccountInformationRetrievalError), new System.Collections.Generic.Dictionary<string, string>() { { AnalyticsConstants.AccountInformationPage.PageName, AnalyticsConstants.AccountInformationPage.AccountInformationRetrievalError } });
                    analyticsService.TrackEvent(AnalyticsConstants.AccountInformationPage.PageName, AnalyticsConstants.AccountInformationPage.AccountInformationRetrievalError);
                }
                else
                {
                    // The country must be set first, because its setter rebuilds StatesList, which
                    // the state lookup below searches. It also clears PostalCode when a mask
                    // exists, so PostalCode is assigned later. A code that is not in the list
                    // gives index -1.
                    if (CountriesList != null && CountriesList.Count > 0)
                    {
                        var countryIndex = CountriesList.FindIndex((stateOrCountry) => stateOrCountry.Abbreviation == contactProfile.BillToAddress?.CountryCode);
                        SelectedCountryIndex = countryIndex;
                    }

                    if (StatesList != null && StatesList.Count > 0)
                    {
                        var stateIndex = StatesList.FindIndex((stateOrCountry) => stateOrCountry.Abbreviation == contactProfile.BillToAddress?.StateCode);
                        SelectedStateIndex = stateIndex;
                    }

                    // Kept as the reference for DidAddressChange. The assignments below run
                    // through their setters, so validity flags are computed but errors stay hidden
                    // while startCheckingValidation is false.
                    OriginalAddress = contactProfile.BillToAddress ?? new BillToAddress();
                    FirstName = contactProfile.FirstName;
                    LastName = contactProfile.LastName;
                    Email = contactProfile.Email;
                    Address1 = contactProfile.BillToAddress?.Address1;
                    Address2 = contactProfile.BillToAddress?.Address2;
                    City = contactProfile.BillToAddress?.City;
                    PostalCode = !string.IsNullOrEmpty(contactProfile.BillToAddress?.PostalCode) ? contactProfile.BillToAddress.PostalCode : string.Empty;
                    PhoneNumber = !string.IsNullOrEmpty(contactProfile.PhoneNumber) ? contactProfile.PhoneNumber : string.Empty;
                    
                    // A null birth date or DateTime.MinValue counts as no birthday, leaving the
                    // placeholder text and the gray label.
                    if (contactProfile.BirthDate != null && contactProfile.BirthDate != DateTime.MinValue)
                    {
                        BirthdayString = contactProfile.BirthDate.Value.ToString(CultureDateFormat);
                        BirthdayDateTime = contactProfile.BirthDate.Value;
                        BirthdayExists = true;
                    }
                    SelectedGender = contactProfile.Gender;
                    
                    // Passing false skips the toggle-off branch, so a loaded Female or Male is
                    // shown selected and any other value clears both buttons.
                    SetGenderButtonStyles(SelectedGender, false);
                }
            });

            ChangePasswordCommand = ReactiveCommand.Create(() => store.Dispatch(new OpenChangePasswordPage()));

            SaveChangesCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // From here on the field setters show errors as values change. The four flags are
                // also refreshed now, so untouched empty fields are reported too.
                startCheckingValidation = true;
                ShowFirstNameError = !ValidFirstName;
                ShowLastNameError = !ValidLastName;
                ShowAddress1Error = !ValidAddress1;
                ShowCityError = !ValidCity;
                // Removes one trailing hyphen left by the mask, so "12345-" becomes "12345" while
                // "12345-6789" is kept. The trimmed value is both validated and saved.
                string formattedPostalCode = Regex.Replace(PostalCode, "-$", string.Empty);
                // An empty value counts as an error when a mask exists, because isNullValid is
                // false. With no mask there is no postal code check.
                IsPostalCodeHasError = PostalCodeMask?.IsMaskValueHasError(formattedPostalCode, false) ?? false;
                PostalCodeError = String.IsNullOrEmpty(formattedPostalCode) ? _postalCodeRequiredErrorText : _postalCodeInvalidErrorText;

                // Country and state are required only when an address field changed, so an
                // unchanged profile without a country can still be saved. For example,
                // SelectedCountryIndex -1 with no edits gives ShowCountryError false.
                if (DidAddressChange(OriginalAddress))
                {
                    // ShowCountryError needs a country and, when ShowState is true, a state. Each
                    // picker border turns red when its own index is -1.
                    ShowCountryError = SelectedCountryIndex == -1 || (SelectedStateIndex == -1 && ShowState);
                    CountryPickerBorderColor = SelectedCountryIndex == -1 ? ObroriaColor.Red : Color.Transparent;
                    StatePickerBorderColor = SelectedStateIndex == -1 ? ObroriaColor.Red : Color.Transparent;
                }
                else
                {
                    ShowCountryError = false;
                    CountryPickerBorderColor = Color.Transparent;
                    StatePickerBorderColor = Color.Transparent;
                }

                // All checks must pass. The phone flag comes from the PhoneNumber setter, not from
                // this command.
                if (ValidFirstName && ValidLastName && !ShowCountryError && ValidAddress1 && ValidCity && !IsPhoneNumberHasError && !IsPostalCodeHasError)
                {
                    LoadingSpinnerIsVisible = true;

                    AddressStateOrCountry addressCountry = new AddressStateOrCountry();
                    // Falls back to a new AddressStateOrCountry when no country index is selected.
                    if (CountriesList != null && CountriesList.Count > 0 && CountriesList.Count >= SelectedCountryIndex && SelectedCountryIndex > -1)
                    {
                        addressCountry = CountriesList[SelectedCountryIndex];
                    }

                    // Defaults to statesNotAvailable, so StateCode is an empty string when no
                    // state is chosen.
                    AddressStateOrCountry addressState = statesNotAvailable;
                    if (StatesList != null && StatesList.Count > 0 && StatesList.Count >= SelectedStateIndex && SelectedStateIndex > -1)
                    {
                        addressState = StatesList[SelectedStateIndex];
                    }

                    BillToAddress billToAddress = new BillToAddress
                    {
                        Address1 = Address1,
                        Address2 = Address2,
                        City = City,
                        StateCode = addressState.Abbreviation,
                        CountryCode = addressCountry.Abbreviation,
                        PostalCode = formattedPostalCode,
                    };

                    // The shipping address is filled with the same values as the billing address.
                    ShipToAddress shipToAddress = new ShipToAddress
                    {
                        Address1 = Address1,
                        Address2 = Address2,
                        City = City,
                        StateCode = addressState.Abbreviation,
                        CountryCode = addressCountry.Abbreviation,
                        PostalCode = formattedPostalCode,
                    };

                    ContactProfile profile = new ContactProfile
                    {
                        FirstName = FirstName,
                        LastName = LastName,
                        Email = Email,
                        BillToAddress = billToAddress,
                        ShipToAddress = shipToAddress,
                        Gender = SelectedGender,
                        PhoneNumber = PhoneNumber
                    };

                    // A birth date goes into the profile only when one was loaded or picked;
                    // otherwise BirthDate is left unset.
                    if (BirthdayExists)
                    {
                        profile.BirthDate = BirthdayDateTime;
                    }

                    // The result decides between dispatching ContactInfoSaved to the store and
                    // showing an error modal built from string tokens. The spinner is hidden after
                    // either outcome.
                    var isSuccess = await _userService.UpdateContactProfile(profile);
                    if (isSuccess)
                    {
                        store.Dispatch(new ContactInfoSaved());
                    }
                    else
                    {
                        var options = new ModalOptions { ModalKey = "SaveAccountErrorModal", TitleToken = "error_dialog_title", BodyToken = "save_account_info_error_message", OptionsTokens = new[] { "ok_button" }, ModalIcon = "icon_warning_critical" };
                        _modalPresenter.PresentMultiOptionModal(options);
                    }

                    LoadingSpinnerIsVisible = false;
                }
                else
                {
                    // Only the first failing section in this order is raised.
                    if (ShowFirstNameError || ShowLastNameError)
                    {
                        FormErrorEvent?.Invoke(FormError.AccountInfoError);
                    }
                    else if (ShowAddress1Error)
                    {
                        FormErrorEvent?.Invoke(FormError.AddressError);
                    }
                    else if (!ValidCity) 
                    {
                        FormErrorEvent?.Invoke(FormError.CityError);
                    }
                    else if (ShowCountryError)
                    {
                        FormErrorEvent?.Invoke(FormError.CountryError);
                    }
                    else if (IsPostalCodeHasError)
                    {
                        FormErrorEvent?.Invoke(FormError.PostalError);
                    }
                    else if (IsPhoneNumberHasError)
                    {
                        FormErrorEvent?.Invoke(FormError.PhoneError);
                    }
                }
            });
        // Tapping the female button selects it, or clears the gender when it is already selected;
        // the male command works the same way.
        FemaleSelectedCommand = ReactiveCommand.Create(() =>
        {
          SetGenderButtonStyles(Gender.Female, true);
        });
        MaleSelectedCommand = ReactiveCommand.Create(() =>
        {
          SetGenderButtonStyles(Gender.Male, true);
        });
        }

        /// <summary>
        /// Returns true if any address field differs from the original. State and country only
        /// count when the current selection has a non-null abbreviation. A missing original state
        /// code or postal code counts as empty, as the form holds it. If originalAddress is null,
        /// every other non-null field counts as a change.
        /// </summary>
        private bool DidAddressChange(BillToAddress originalAddress)
        {
            // Indices are bounds-checked here, so -1 or an index past the end falls back to an
            // empty country or to statesNotAvailable.
            AddressStateOrCountry addressCountry = (CountriesList != null && CountriesList.Count > SelectedCountryIndex && SelectedCountryIndex > -1) ? CountriesList[SelectedCountryIndex] : new AddressStateOrCountry();
            AddressStateOrCountry addressState = (StatesList != null && StatesList.Count > SelectedStateIndex && SelectedStateIndex > -1) ? StatesList[SelectedStateIndex] : statesNotAvailable;

            // For example, an original with a null StateCode and no state selected compares ""
            // with "", so the state alone counts as no change.
            return originalAddress?.Address1 != Address1 ||
                   originalAddress?.Address2 != Address2 ||
                   originalAddress?.City != City ||
                   ((originalAddress?.StateCode ?? string.Empty) != addressState?.Abbreviation && addressState?.Abbreviation != null) ||
                   (originalAddress?.CountryCode != addressCountry?.Abbreviation && addressCountry?.Abbreviation != null) ||
                   (originalAddress?.PostalCode ?? string.Empty) != PostalCode;
        }

        /// <summary>
        /// selectedButton names the tapped or loaded gender, and isPreviouslySelected enables the
        /// toggle-off case. Selecting one gender unselects the other button, and clearing returns
        /// SelectedGender to Unknown. Any value other than Female or Male resets both buttons.
        /// </summary>
        private void SetGenderButtonStyles(Gender selectedButton, bool isPreviouslySelected) {
            if (selectedButton == Gender.Female)
            {
                if (SelectedGender == Gender.Female && isPreviouslySelected)
                {
                    FemaleButtonStyle = _buttonUnSelectedStyle;
                    SelectedGender = Gender.Unknown;
                }
                else
                {
                    FemaleButtonStyle = _buttonSelectedStyle;
                    MaleButtonStyle = _buttonUnSelectedStyle;
                    SelectedGender = Gender.Female;
                }
            }
            else if (selectedButton == Gender.Male)
            {
                if (SelectedGender == Gender.Male && isPreviouslySelected)
                {
                    MaleButtonStyle = _buttonUnSelectedStyle;
                    SelectedGender = Gender.Unknown;
                }
                else
                {
                    FemaleButtonStyle = _buttonUnSelectedStyle;
                    MaleButtonStyle = _buttonSelectedStyle;
                    SelectedGender = Gender.Male;
                }
            } else {
                MaleButtonStyle = _buttonUnSelectedStyle;
                FemaleButtonStyle = _buttonUnSelectedStyle;
                SelectedGender = Gender.Unknown;
            }
        }

        /// <summary>
        /// Describes one country's postal code format. Mask and Watermark reach the view through
        /// PostalCodeMask, and RegExPattern decides validity.
        /// </summary>
        public class Masking
        {
            public string Mask { get; set; }
            public string Watermark { get; set; }
            public string RegExPattern { get; set; }

            /// <summary>
            /// Empty or null input returns the inverse of isNullValid. Otherwise the value has an
            /// error when the pattern does not match, so "1234" fails the five-digit pattern and
            /// "12345" passes.
            /// </summary>
            public bool IsMaskValueHasError(string maskValue, bool isNullValid = true)
            {
                return string.IsNullOrEmpty(maskValue) ? !isNullValid : !Regex.IsMatch(maskValue, RegExPattern);
            }

            public Masking(string mask, string watermark, string regExPattern)
            {
                Mask = mask;
                Watermark = watermark;
                RegExPattern = regExPattern;
            }
        }

        /// <summary>
        /// Keyed by lowercase country code, in the form SelectedCountryCode holds. For example, the
        /// "us" pattern accepts "12345" and "12345-6789" but not "1234-5". The "ca" pattern allows
        /// an optional space between its two halves, and the "nl" pattern needs a space and two
        /// capital letters after four digits.
        /// </summary>
        static Dictionary<string, Masking> postalCodeMasks = new Dictionary<string, Masking>() {
            { "us", new Masking("00000-9999", "00000-XXXX", @"^[0-9]{5}(?:-[0-9]{4})?$") },
            { "ca", new Masking("L0L 0L0", "A0A 0A0", @"^[ABCEGHJKLMNPRSTVXY]\d[ABCEGHJ-NPRSTV-Z] ?\d[ABCEGHJ-NPRSTV-Z]\d$") },
            { "es", new Masking("00000", "00000", @"^[0-9]{5}$") },
            { "pt", new Masking("0000-000", "0000-000", @"^[0-9]{4}\-[0-9]{3}$") },
            { "fr", new Masking("00000", "00000", @"^[0-9]{5}$") },
            { "de", new Masking("00000", "00000", @"^[0-9]{5}$") },
            { "it", new Masking("00000", "00000", @"^[0-9]{5}$") },
            { "au", new Masking("0000", "0000", @"^[0-9]{4}$") },
            { "nz", new Masking("0000", "0000", @"^[0-9]{4}$") },
            { "be", new Masking("0000", "0000", @"^[0-9]{4}$") },
            { "nl", new Masking("0000 LL", "0000 AA", @"^[0-9]{4} [A-Z]{2}$") }
        };
    }
}
