/*
 * Backs an account-creation form, re-validating the first name, last name, email and password each
 * time one is set and deciding per field whether to show an error. Submitting through
 * CreateAccountCommand dispatches LoadingStarted to the store and turns on error display. If all
 * four fields are valid, it dispatches CreateAccountRequested with the newsletter choice, the
 * country's ISO short name and the accepted terms id, then tracks an analytics event; otherwise it
 * dispatches LoadingComplete. CountryName must be set through Initialize before submitting, since
 * the command reads its IsoShortName. A second command toggles the newsletter opt-in and its
 * checkbox image.
 */
using Obroria.VeldeNex;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.TermsAndConditions;
using Obroria.Redux;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Users;
using Obroria.Redux.Effects;
using Obroria.Utils;
using ReactiveUI;
using Splat;
using Xamarin.Forms;
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;


namespace Obroria.ViewModels
{
    public class CreateAccountViewModel : ReactiveObject, IContainerInitializable<Country, string>
    {
        private readonly IAnalyticsService _analyticsService;
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }
        public ReactiveCommand<Unit, Unit> CreateAccountCommand;
        public ReactiveCommand<Unit, Unit> ObroriaENewsSelectedCommand;
        /// <summary>
        /// Stays false until the first submit, so no field error appears while the user first
        /// types; nothing in this class sets it back to false.
        /// </summary>
        private bool _startCheckingValidation;
        private string _acceptedTermsId;
        private bool _showFirstNameError;
        private bool _validFirstName;
        private string _firstName;
        private bool _showLastNameError;
        private bool _validLastName;
        private string _lastName;
        private bool _showEmailError;
        private bool _validEmail;
        private string _email;
        private bool _showPasswordError;
        private bool _validPassword;
        private string _password;
        private bool _checkedObroriaENews;
        /// <summary>
        /// Starts unchecked, to match the default false of _checkedObroriaENews.
        /// </summary>
        private FileImageSource _checkBoxImage = new FileImageSource { File = "icon_unchecked" };
        private Country _country;

        public CreateAccountViewModel(IAppStore store, ITermsAndConditionsRepository termsAndConditionsRepository, IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
            // Spinner visibility comes from a store projection, so the LoadingStarted and
            // LoadingComplete dispatches below are what show and hide it.
            LoadingSpinnerIsVisibleObservable = store.Observe<bool>(Redux.Projections.LoadingSpinnerVisible);

            CreateAccountCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                store.Dispatch(new LoadingStarted());
                // Must be set before the four error flags below, because their formula reads it;
                // fields never touched keep Valid at its default false and so show errors now.
                _startCheckingValidation = true;
                // The expression equals !ValidFirstName && _startCheckingValidation; for example,
                // an invalid name after submit gives (false || false) == false, which is true, so
                // the error shows.
                ShowFirstNameError = (ValidFirstName || !_startCheckingValidation) == false;
                ShowLastNameError = (ValidLastName || !_startCheckingValidation) == false;
                ShowEmailError = (ValidEmail || !_startCheckingValidation) == false;
                ShowPasswordError = (ValidPassword || !_startCheckingValidation) == false;

                // This branch dispatches no LoadingComplete, so the spinner started above stays on
                // once the request is sent.
                if (ValidFirstName && ValidLastName && ValidEmail && ValidPassword)
                {
                    store.Dispatch(new CreateAccountRequested(FirstName, LastName, Email, Password, CheckedObroriaENews, CountryName.IsoShortName, _acceptedTermsId));
                    _analyticsService.TrackEvent(AnalyticsConstants.StartUp.CreateAccountPage,
                        AnalyticsConstants.StartUp.CreateAccountPageSuccessfullyCreateObroriaAccountCommand);
                }
                else
                {
                    // Hides the spinner started at the top of the command, since no request goes
                    // out.
                    store.Dispatch(new LoadingComplete());
                }
            });
            ObroriaENewsSelectedCommand = ReactiveCommand.Create(() =>
            {
                // Going through the property setter also swaps CheckBoxImage to match.
                CheckedObroriaENews = !CheckedObroriaENews;
            });

        }

        public bool ShowFirstNameError { get => _showFirstNameError; set => this.RaiseAndSetIfChanged(ref _showFirstNameError, value); }

        public bool ValidFirstName { get => _validFirstName; set => this.RaiseAndSetIfChanged(ref _validFirstName, value); }
        public string FirstName
        {
            get => _firstName;
            set
            {
                // Validity and the error flag are recomputed before the backing field is stored,
                // and they are raised even when the new value equals the old one.
                ValidFirstName = ValidationUtils.IsNotNullOrEmpty(value);
                ShowFirstNameError = (ValidFirstName || !_startCheckingValidation) == false;
                this.RaiseAndSetIfChanged(ref _firstName, value);
            }
        }

        public bool ShowLastNameError { get => _showLastNameError; set => this.RaiseAndSetIfChanged(ref _showLastNameError, value); }

        public bool ValidLastName { get => _validLastName; set => this.RaiseAndSetIfChanged(ref _validLastName, value); }
        public string LastName
        {
            get => _lastName;
            set
            {
                // Same rule as FirstName: any non-null, non-empty text counts as valid.
                ValidLastName = ValidationUtils.IsNotNullOrEmpty(value);
                ShowLastNameError = (ValidLastName || !_startCheckingValidation) == false;
                this.RaiseAndSetIfChanged(ref _lastName, value);
            }
        }

        public bool ShowEmailError { get => _showEmailError; set => this.RaiseAndSetIfChanged(ref _showEmailError, value); }

        public bool ValidEmail { get => _validEmail; set => this.RaiseAndSetIfChanged(ref _validEmail, value); }
        public string Email
        {
            get => _email;
            set
            {
                // Email validity uses its own check, and an invalid email shows an error only
                // after the first submit.
                ValidEmail = ValidationUtils.IsValidEmail(value);
                ShowEmailError = (ValidEmail || !_startCheckingValidation) == false;
                this.RaiseAndSetIfChanged(ref _email, value);
            }
        }

        public bool ShowPasswordError { get => _showPasswordError; set => this.RaiseAndSetIfChanged(ref _showPasswordError, value); }

        public bool ValidPassword { get => _validPassword; set => this.RaiseAndSetIfChanged(ref _validPassword, value); }
        public string Password
        {
            get => _password;
            set
            {
                // Password validity uses its own check and follows the same show-after-submit rule
                // as the other fields.
                ValidPassword = ValidationUtils.IsValidPassword(value);
                ShowPasswordError = (ValidPassword || !_startCheckingValidation) == false;
                this.RaiseAndSetIfChanged(ref _password, value);
            }
        }

        public bool CheckedObroriaENews
        {
            get => _checkedObroriaENews;
            set
            {
                FileImageSource checked_BG = new FileImageSource { File = "icon_checked" };
                FileImageSource unchecked_BG = new FileImageSource { File = "icon_unchecked" };
                // A new image source is built on every set; the image is assigned before the flag
                // changes.
                CheckBoxImage = value == true ? checked_BG : unchecked_BG;
                this.RaiseAndSetIfChanged(ref _checkedObroriaENews, value);
            }
        }

        public FileImageSource CheckBoxImage { get => _checkBoxImage; set => this.RaiseAndSetIfChanged(ref _checkBoxImage, value); }
        /// <summary>
        /// Holds the selected country; the create command reads its IsoShortName.
        /// </summary>
        public Country CountryName { get => _country; set => this.RaiseAndSetIfChanged(ref _country, value); }

        /// <summary>
        /// Contains no await, so it runs synchronously and stores the country and terms id passed
        /// in at initialization.
        /// </summary>
        public async void Initialize(Country country, string acceptedTermsId)
        {
            CountryName = country;
            _acceptedTermsId = acceptedTermsId;
        }
    }

}
