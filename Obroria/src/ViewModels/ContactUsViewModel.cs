/*
 * Builds the contact page state from two service streams, the supported contact languages and the
 * user's data. It turns them into the language to offer, a flag for whether the user's own
 * language is supported, and a localized phone support warning. These streams are wired only when
 * the view activates and are disposed on deactivation. The three commands share one can-execute
 * stream derived from the availability flag, and each dispatches a store action. GetSupportWarning
 * builds the warning text from string resource keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ContactUsPage;
using Obroria.Redux;
using Obroria.VeldeNex;
using static Obroria.Redux.Projections;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.Support;
using Obroria.RobotCore.User;
using Obroria.Ui;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;

namespace Obroria.ViewModels
{
    public class ContactUsViewModel : ViewModelBase
    {

        public IObservable<bool> CanExecuteCommandObservable { get; }
        readonly IStringProvider _stringProviderService;
        public ReactiveCommand<Unit, Unit> EmailCustomerCareCommand;
        public ReactiveCommand<Unit, Unit> CallUsCommand;
        public ReactiveCommand<Unit, Unit> UploadDebugLogCommand;
        ObservableAsPropertyHelper<Ui.Models.UserData> _userData;

        public Ui.Models.UserData UserData => _userData.Value;
        ObservableAsPropertyHelper<SupportedContactLanguageResult> _supportedContactLanguage;

        public SupportedContactLanguageResult AvailablePhoneSupportLanguage => _supportedContactLanguage.Value;
        public IObservable<(SupportedContactLanguageResult, Ui.Models.UserData)> AvailablePhoneSupportLanguageObservable;
        public IObservable<SupportedContactLanguage> AnySupportedLanguageAvailableObservable;
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; private set; }

        SupportedContactLanguage _mySupportedLanguage;
        public SupportedContactLanguage MySupportedLanguage
        {
            get => _mySupportedLanguage;
            set => this.RaiseAndSetIfChanged(ref _mySupportedLanguage, value);
        }

        bool _isMyLanguageAvailable;
        public bool IsMyLanguageAvailable
        {
            get => _isMyLanguageAvailable;
            set => this.RaiseAndSetIfChanged(ref _isMyLanguageAvailable, value);
        }

        string _phoneSupportWarning;
        public string PhoneSupportWarning
        {
            get => _phoneSupportWarning;
            set => this.RaiseAndSetIfChanged(ref _phoneSupportWarning, value);
        }

        public ContactUsViewModel(IAppStore store, IUserService userService, ISupportedContactLanguageService supportedContactLanguageService, IStringProvider stringProviderService)
        {
            _stringProviderService = stringProviderService;

            this.WhenActivated(disposable =>
            {
                _supportedContactLanguage =
                    supportedContactLanguageService.SupportedContactLanguageObservable
                        .Select(supportedContactLang => supportedContactLang)
                        .ToProperty(this, vm => vm.AvailablePhoneSupportLanguage)
                        .DisposeWith(disposable);

                _userData = userService.UserDataObservable
                    .Select(userAccountData => userAccountData)
                    .ToProperty(this, vm => vm.UserData)
                    .DisposeWith(disposable);

                // Emits only once both values are non-null and does its work inside Do, so the
                // properties below are updated only while something subscribes to this observable.
                AvailablePhoneSupportLanguageObservable = this.WhenAnyValue(vm => vm.AvailablePhoneSupportLanguage,
                    vm => vm.UserData)
                    .Where(tuple => tuple.Item1 != null && tuple.Item2 != null)
                    .Do(tuple =>
                    {
                        var supportedLang = tuple.Item1;
                        var userLangPref = tuple.Item2.LanguagePreference;

                        // With a null or empty Support map, the flag and the chosen language keep
                        // their previous values. Otherwise the user's language key is looked up,
                        // and on a miss the first entry in the map's enumeration order is offered
                        // instead.
                        if (supportedLang.Support != null && supportedLang.Support.Any())
                        {
                            IsMyLanguageAvailable = supportedLang.Support.TryGetValue(userLangPref.Language, out var lang);

                            MySupportedLanguage = IsMyLanguageAvailable ? lang : supportedLang.Support.ElementAt(0).Value;
                        }

                        // The warning is recomputed for every emitted pair, with an empty list
                        // when Support is null.
                        PhoneSupportWarning = GetSupportWarning(supportedLang.CountryIso,
                            supportedLang?.Support?.Values.Select(s => s.Language).ToList() ?? new List<string>());
                    });

                AnySupportedLanguageAvailableObservable = this.WhenAnyValue(vm => vm.MySupportedLanguage).Compact();

                // True only when the store reports the spinner as visible and a supported-language
                // value has been emitted; a null language value gives false.
                LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible)
                    .CombineLatest(AnySupportedLanguageAvailableObservable,
                        (loadingSpinner, languageAvailable) =>
                        {
                            return languageAvailable != null && loadingSpinner;
                        });
            });

            // Built outside activation so the commands below can take it at construction; all
            // three commands are enabled or disabled together from this one stream.
            CanExecuteCommandObservable = this.WhenAnyValue(vm => vm.IsMyLanguageAvailable).Compact();

            EmailCustomerCareCommand = ReactiveCommand.Create(() => store.Dispatch(new EmailCustomerCareSelected()), CanExecuteCommandObservable);
            // The phone number is read from MySupportedLanguage when the command runs, not when it
            // is created.
            CallUsCommand = ReactiveCommand.Create(() => store.Dispatch(new CallUsSelected(MySupportedLanguage.Phone)), CanExecuteCommandObservable);
            UploadDebugLogCommand = ReactiveCommand.Create(() => store.Dispatch(new UploadDebugLogSelected()), CanExecuteCommandObservable);
        }

        string GetSupportWarning(string countryIso, List<string> availableLanguages)
        {
            // The "not available" text is used when the country is missing or the list is empty.
            if (string.IsNullOrEmpty(countryIso) || availableLanguages?.Count == 0)
            {
                return _stringProviderService.GetString("phone_support_data_not_available");
            }

            // Example: country "DE" with languages "de" and "en" reads the keys "country_de",
            // "phone_support_warning_in_2_language", "language_de" and "language_en". The format
            // string then gets the country name as argument 0 and the two language names as
            // arguments 1 and 2. Because the list length picks the format string, one resource is
            // needed for each count.
            var supportedCountry = _stringProviderService.GetString($"country_{countryIso.ToLower()}");

            var warning = _stringProviderService.GetString($"phone_support_warning_in_{availableLanguages.Count}_language");

            var supportedLang = availableLanguages.Select((lang) => _stringProviderService.GetString($"language_{lang}".ToLower()));
            var stringArgs = new[] {supportedCountry}.Concat(supportedLang).ToArray();

            return string.Format(warning, stringArgs);
        }
    }
}
