/*
 * Drives a terms-and-conditions screen: the user picks a country from a list loaded on activation,
 * can view the terms text for that country and the device language, and submits acceptance.
 * ReactiveUI observables link the state: Countries and CountriesSelectedIndex produce
 * SelectedCountry and ValidCountry, and activation loads the countries, picks a default index and
 * fetches terms per country to drive the spinner. Both commands report progress and results only
 * by dispatching actions to the app store. Initialize sets the social-login values that the submit
 * command later passes on in TermsAgreeSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.TermsAndConditions;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Auth;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.TermsAndConditions;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;
using Obroria.Redux.Actions.Auth;

namespace Obroria.ViewModels
{
    /// <summary>
    /// Implements IActivatableViewModel so that the WhenActivated block in the constructor runs
    /// each time a view activates this model.
    /// </summary>
    public class TermsAndConditionsViewModel : ReactiveObject, IActivatableViewModel
    {
        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly ICredentialsService _credentialsService;
        private readonly ILoginService _loginService;
        public ReactiveCommand<Unit, Unit> ShowLegalCommand;
        public ReactiveCommand<Unit, Unit> TermsSubmitCommand;

        /// <summary>
        /// -1 means no selection. ValidCountry tests for an index of 0 or more, and the activation
        /// subscription picks a default index only while it is still negative.
        /// </summary>
        private int _countriesSelectedIndex = -1;
        public int CountriesSelectedIndex
        {
            get => _countriesSelectedIndex;
            set => this.RaiseAndSetIfChanged(ref _countriesSelectedIndex, value);
        }

        /// <summary>
        /// Set to true by the submit command when no valid country is chosen, and set back to false
        /// once ValidCountry becomes true.
        /// </summary>
        private bool _showCountryError = false;
        public bool ShowCountryError
        {
            get => _showCountryError;
            protected set => this.RaiseAndSetIfChanged(ref _showCountryError, value);
        }

        /// <summary>
        /// Only this helper is built in the constructor. The countries, valid-country and spinner
        /// helpers are created inside WhenActivated, so their properties read null or false until
        /// the first activation.
        /// </summary>
        private ObservableAsPropertyHelper<Country> _selectedCountry;
        
        public Country SelectedCountry => _selectedCountry?.Value;

        private ObservableAsPropertyHelper<bool> _validCountry;
        public bool ValidCountry => _validCountry?.Value ?? false;

        private ObservableAsPropertyHelper<bool> _showSpinner;
        public bool ShowSpinner => _showSpinner?.Value ?? false;

        private ObservableAsPropertyHelper<List<Country>> _countries;

        public List<Country> Countries => _countries?.Value;

        /// <summary>
        /// Selects the submit branch: when true, the terms are accepted through the service; when
        /// false, a TermsAgreeSelected action is dispatched.
        /// </summary>
        public bool IsTermsAndConditionsPendingAfterSignIn { get; set; }

        /// <summary>
        /// Read only when terms are pending after sign-in; true dispatches CreatedAccount, false
        /// reruns login with the stored auth info.
        /// </summary>
        public bool ShouldShowLandingPage { get; set; }

        protected string TermsAndConditionsVersion;
        protected string TermsAndConditionsId;

        public bool IsSocialLogin { get; set; } = false;

        SocialAuthProvider? _socialAuthProvider = null;

        public SocialAuthProvider? SocialAuthProvider
        {
            get => _socialAuthProvider;
            set => _socialAuthProvider = value;
        }       

        /// <summary>
        /// Provides the activation lifetime used by WhenActivated below.
        /// </summary>
        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public TermsAndConditionsViewModel(
            IAppStore store,
            IStringProvider stringProvider,
            ITermsAndConditionsService termsAndConditionsService,
            ITermsAndConditionsRepository termsAndConditionsRepository,
            ICountryRepository countryRepository,
            IAnalyticsService analyticsService,
            ICredentialsService credentialsService,
            ISupportedLanguageRepository supportedLanguageRepository,
            ICultureService cultureService,
            ILoginService loginService)
        {
            _store = store;
            _analyticsService = analyticsService;
            _credentialsService = credentialsService;
            _loginService = loginService;

            // The device language is mapped to a supported language (or a default), and its name
            // is used by both commands and by the spinner pipeline.
            var language = cultureService.GetDeviceLanguage();

            var supportedLanguageTask = supportedLanguageRepository.GetLanguageOrDefault(language)
                .Select(s => s.Name);

            // Both strings are fetched once and reused by every error alert in this class.
            var failedToLoadTitle = stringProvider.GetString("t_and_c_failed_to_load_title");
            var failedToLoadDescription = stringProvider.GetString("t_and_c_failed_to_load_description");

            // Recomputed whenever the list or the index changes. A null list or an out-of-range
            // index gives null; for example, with 3 countries an index of 3 or -1 yields null.
            _selectedCountry = this.WhenAnyValue(
                    vm => vm.Countries,
                    vm => vm.CountriesSelectedIndex,
                    (countries, index) =>
                    {
                        if (countries != null && index >= 0 && index < countries.Count)
                        {
                            return countries[index];
                        }

                        return null;
                    })
                .ToProperty(this, vm => vm.SelectedCountry);
                
            // LoadingStarted is dispatched first, and the finally block dispatches LoadingComplete
            // on every path, including the early return and caught exceptions.
            ShowLegalCommand = ReactiveCommand.CreateFromTask(async () =>
                {
                    _store.Dispatch(new LoadingStarted());

                    try
                    {
                        var supportedLanguage = await supportedLanguageTask;
                        var termsAndConditions =
                            await termsAndConditionsRepository.GetTermsAndConditions(SelectedCountry.IsoShortName,
                                supportedLanguage);

                        // A null result and empty content are both treated as a load failure and
                        // shown with the same alert.
                        if (string.IsNullOrEmpty(termsAndConditions?.Content))
                        {
                            _store.Dispatch(new ShowErrorAlert(failedToLoadTitle, failedToLoadDescription));
                            return;
                        }

                        _store.Dispatch(new ShowEulaPage("t_and_c_link_text", termsAndConditions.Content));
                    }
                    catch (Exception)
                    {
                        _store.Dispatch(new ShowErrorAlert(failedToLoadTitle, failedToLoadDescription));
                    }
                    finally
                    {
                        _store.Dispatch(new LoadingComplete());
                    }
                });

                // The analytics event is tracked before validation, so every press is counted,
                // including presses that fail the country check.
                TermsSubmitCommand = ReactiveCommand.CreateFromTask(async () =>
                {
                    _store.Dispatch(new LoadingStarted());
                    _analyticsService.TrackEvent(AnalyticsConstants.StartUp.TermsAndConditionsPage, AnalyticsConstants.StartUp.TermsAndConditionsPageTermsSubmittedCommand);

                    // Without a valid index, the error flag is shown and loading is ended here,
                    // because this return happens before the try block and its catch.
                    if (!ValidCountry)
                    {
                        ShowCountryError = true;
                        _store.Dispatch(new LoadingComplete());
                        return;
                    }

                    Country selectedCountry;

                    try
                    {
                        // Copied into a local so that the fetch and the dispatched action use the
                        // same country even if the selection changes during the awaits.
                        selectedCountry = SelectedCountry;

                        var supportedLanguage = await supportedLanguageTask;
                        var termsAndConditions =
                            await termsAndConditionsRepository.GetTermsAndConditions(selectedCountry.IsoShortName,
                                supportedLanguage);

                        // Empty content is thrown so that it goes through the same catch as other
                        // failures: it is logged, alerted and loading is completed.
                        if (string.IsNullOrEmpty(termsAndConditions?.Content))
                        {
                            throw new ArgumentException("T&Cs have no content. ID = " + termsAndConditions?.Id);
                        }

                        // After sign-in, the terms id is accepted through the service, then the
                        // flow continues either to the created-account state or to a fresh login
                        // using the stored auth info.
                        if (IsTermsAndConditionsPendingAfterSignIn)
                        {
                            var accepted =
                                await termsAndConditionsService.AcceptTermsAndConditions(termsAndConditions?.Id);

                            if (ShouldShowLandingPage)
                            {
                                _store.Dispatch(new CreatedAccount(true));
                            }
                            else
                            {
                                await _loginService.ProcessLogin(_credentialsService.GetAuthInfo());
                            }
                        }
                        else
                        {
                            // Passes the country, the terms id and the social-login values set by
                            // Initialize to the store.
                            _store.Dispatch(new TermsAgreeSelected(selectedCountry, termsAndConditions.Id, IsSocialLogin, SocialAuthProvider));
                            _analyticsService.TrackEvent(AnalyticsConstants.StartUp.TermsAndConditionsPage, AnalyticsConstants.StartUp.TermsAndConditionsPageSuccessfullySubmittedTerms);
                        }
                    }
                    catch (Exception e)
                    {
                        // Every failure in the try block ends here, including repository errors
                        // and the empty-content exception.
                        StructuredLogger.Error("Error getting T&Cs: " + e);
                        _store.Dispatch(new ShowErrorAlert(failedToLoadTitle, failedToLoadDescription));
                        _store.Dispatch(new LoadingComplete());
                    }
                });
                
                // Everything subscribed here is disposed when the view deactivates, and it is
                // rebuilt on the next activation.
                this.WhenActivated(disposable =>
                {
                    // Captured at activation time, before the country list arrives and the
                    // subscription below may set a default.
                    var countriesSelectedIndexWhenActivated = CountriesSelectedIndex;

                    // Replay with Connect runs the country fetch once per activation and replays
                    // its result to every later subscriber. The connection is disposed with the
                    // activation.
                    var countriesObservable = countryRepository.GetCountries()
                        .ToObservable()
                        .Replay();

                    countriesObservable.Connect()
                        .DisposeWith(disposable);

                    // The sorted list is stored through a new helper on each activation, replacing
                    // the one from the previous activation.
                    _countries = countriesObservable.Select(countries =>
                        {
                            StructuredLogger.Debug("Num Countries: " + countries.ToList().Count);

                            var orderedCountries =
                                StringsParserUtils.SortUSFirstCountryList(countries);

                            return orderedCountries.ToList();
                        })
                        .ToProperty(this, vm => vm.Countries)
                        .DisposeWith(disposable);
                    
                    // Select the country index held at activation, or index 0, when no country is selected yet.
                    this.WhenAnyValue(vm => vm.Countries).Compact()
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Subscribe(countries =>
                        {
                            // An empty list leaves nothing to select, and an index that is already
                            // set is kept, so a user choice is never overwritten here.
                            if (countries.Count == 0 || CountriesSelectedIndex >= 0)
                            {
                                return;
                            }

                            if (countriesSelectedIndexWhenActivated >= 0)
                            {
                                CountriesSelectedIndex = countriesSelectedIndexWhenActivated;
                            }
                            else
                            {
                                CountriesSelectedIndex = 0;
                            }
                        })
                        .DisposeWith(disposable);

                    // The spinner should be shown when we're getting T&Cs. Use the loading spinner state, or whether
                    // we're getting T&Cs as reason to show the spinner.
                    _showSpinner = this.WhenAnyValue(vm => vm.Countries).Compact()
                        .CombineLatest(supportedLanguageTask.ToObservable(),
                            (List<Country> countries, string supportedLanguage) =>
                            {
                                // Terms already held by the repository count as a completed task;
                                // any others are fetched through the service, which is given the
                                // repository. The lazy Select runs when Task.WhenAll enumerates
                                // it.
                                IEnumerable<Task> tasks = countries.Select(country =>
                                {
                                    if (termsAndConditionsRepository.HasTermsAndConditions(country.IsoShortName, supportedLanguage))
                                    {
                                        return Task.CompletedTask;
                                    }
                                    else
                                    {
                                        return termsAndConditionsService.GetTermsAndConditions(country.IsoShortName, supportedLanguage, termsAndConditionsRepository);
                                    }
                                });

                                // Yields an observable of whether the combined fetch is still
                                // running, so the spinner can follow it.
                                return Task.WhenAll(tasks).IsRunningObservable();
                            })
                        .Switch()
                        .CombineLatest(_store.Observe(Projections.LoadingSpinnerVisible), (taskSpinner, stateSpinner) =>
                        {
                            return taskSpinner || stateSpinner;
                        })
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .ToProperty(this, vm => vm.ShowSpinner)
                        .DisposeWith(disposable);

                    // Only checks that some index is set, not that it falls inside the list.
                    _validCountry = this.WhenAnyValue(vm => vm.CountriesSelectedIndex)
                        .Select(selectedIndex => { return selectedIndex >= 0; })
                        .ToProperty(this, vm => vm.ValidCountry)
                        .DisposeWith(disposable);

                    // Only clears the error; setting it is left to the submit command.
                    this.WhenAnyValue(vm => vm.ValidCountry)
                            .Subscribe(validCountry =>
                            {
                                if (validCountry)
                                {
                                    ShowCountryError = false;
                                }
                            })
                            .DisposeWith(disposable);
                });
        }


        /// <summary>
        /// Should run before submit, since TermsAgreeSelected reads both values.
        /// </summary>
        public void Initialize(bool isSocialLogin, SocialAuthProvider? socialAuthProvider)
        {
            IsSocialLogin = isSocialLogin;
            SocialAuthProvider = socialAuthProvider;
        }
    }
}
