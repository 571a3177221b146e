/*
 * Backs an account preferences screen where the user picks a display language and toggles between
 * metric and imperial units, then saves both. On each activation it loads the supported languages,
 * translates and sorts them, and combines them with the user's data to set SelectedLanguageIndex.
 * It also keeps the unit header and description in step with CurrentUnitOfMeasurement.
 * SaveChangesCommand writes the units to the user service. If a language is selected, it then
 * sends the language preference and, on success, resets the string provider and dispatches
 * SaveAccountPreferences to the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.AccountSettings;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.User;
using Obroria.Ui.Models;
using Obroria.Ui.Modals;
using Obroria.Utils;
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class AccountPreferencesViewModel : ReactiveObject, IActivatableViewModel
    {
        /// <summary>
        /// These label strings are read once in the constructor and are not read again after the
        /// string provider is reset to a new language.
        /// </summary>
        private readonly string unitsOfMeasureImperial;
        private readonly string unitsOfMeasureMetric;
        private readonly string unitsOfMeasureImperialDesc;
        private readonly string unitsOfMeasureMetricDesc;

        private IAppStore _store;
        private IStringProvider _stringProvider;
        private readonly ISupportedLanguageRepository _supportedLanguageRepository;
        private readonly IModalPresenter _modalPresenter;
        private readonly IUserService _userService;

        private List<SupportedLanguage> _supportedLanguages;
        private SupportedLanguage _supportedLanguage;
        /// <summary>
        /// -1 means no language matched, and it stays so until SetSelectedLanguageIndex finds the
        /// user's preference.
        /// </summary>
        private int _selectedLanguageIndex = -1;
        private UnitsOfMeasure _currentUnitOfMeasurement;
        private string _currentUnitOfMeasurementHeader;
        private string _currentUnitOfMeasurementDesc;

        public readonly ViewModelActivator Activator = new ViewModelActivator();
        public ReactiveCommand<Unit, Unit> SaveChangesCommand;
        public ReactiveCommand<Unit, Unit> ChangeUnitsCommand;

        ViewModelActivator IActivatableViewModel.Activator => Activator;

        public AccountPreferencesViewModel(IAppStore store, IStringProvider stringProvider, ISupportedLanguageRepository supportedLanguageRepository,
            IModalPresenter modalPresenter, IUserService userService)
        {
            this._store = store;
            this._stringProvider = stringProvider;
            this._supportedLanguageRepository = supportedLanguageRepository;
            this._modalPresenter = modalPresenter;
            this._userService = userService;

            // The block runs on each activation, after the constructor has finished, so
            // SaveChangesCommand already exists when its IsExecuting is used below; subscriptions
            // added to disposable end on deactivation.
            this.WhenActivated(disposable =>
            {
                var supportedLanguagesRequest = _supportedLanguageRepository.GetAll();
                // The continuation replaces SupportedLanguages with a new list, filling each
                // TranslatedName from the string provider and ordering by that name; a null result
                // leaves the property unchanged.
                supportedLanguagesRequest.ContinueWith(async task =>
                {
                    var langs = await task;
                    if (langs == null) return;
                    SupportedLanguages = langs.Select((language) =>
                    {
                        language.TranslatedName = _stringProvider.GetString(language.NameToken);
                        return language;
                    }).OrderBy(language => language.TranslatedName).ToList();
                });

                // A new observable is built on each activation; it is true while the language
                // request runs or a save executes, and false only when both are idle.
                IsLoadingObservable = supportedLanguagesRequest.IsRunningObservable()
                    .CombineLatest(SaveChangesCommand.IsExecuting, (gettingLanguages, isSaving) => gettingLanguages || isSaving );
                IsLoadingObservable.Subscribe().DisposeWith(disposable);

                // SupportedLanguages is set from the task continuation, so changes move to the
                // main thread before the index is chosen; CombineLatest reruns the choice whenever
                // the list or the user data changes, once both have a value.
                this.WhenAnyValue(vm => vm.SupportedLanguages)
                    .Compact()
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .CombineLatest(_userService.UserDataObservable, (supportedLanguages, userData) => SetSelectedLanguageIndex(supportedLanguages, userData))
                    .Subscribe().DisposeWith(disposable);

                // WhenAnyValue emits the current value on subscribe, so the labels are filled at
                // activation as well as on each toggle.
                this.WhenAnyValue(vm => vm.CurrentUnitOfMeasurement)
                    .Do(unitsOfMeasure => UpdateUnitsLabels())
                    .Subscribe().DisposeWith(disposable);
            });

            this.unitsOfMeasureImperial = _stringProvider.GetString("app_prefs_units_imperial");
            this.unitsOfMeasureMetric = _stringProvider.GetString("app_prefs_units_metric");
            this.unitsOfMeasureImperialDesc = _stringProvider.GetString("app_prefs_units_imperial_desc");
            this.unitsOfMeasureMetricDesc = _stringProvider.GetString("app_prefs_units_metric_desc");;

            // Seeds the toggle from the user service; nothing is persisted until
            // SaveChangesCommand runs.
            CurrentUnitOfMeasurement = _userService.UnitsOfMeasure;

            SaveChangesCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // Units are written first and stay saved even if the language update below fails
                // or is cancelled.
                _userService.UnitsOfMeasure = CurrentUnitOfMeasurement;

                if (SelectedLanguage != null)
                {
                    // A fresh source per save is exposed through
                    // UpdateLanguageCancellationTokenSource so other code can cancel the language
                    // request in flight.
                    UpdateLanguageCancellationTokenSource = new CancellationTokenSource();

                    var cancellationToken = UpdateLanguageCancellationTokenSource.Token;

                    var didUpdate = await _userService.UpdateLanguagePreference(SelectedLanguage, cancellationToken);

                    if (didUpdate == true)
                    {
                        // The string provider switches to the new language before the store is
                        // told the preferences were saved.
                        await _stringProvider.Reset(SelectedLanguage, true);

                        _store.Dispatch(new SaveAccountPreferences());
                    }
                    else
                    {
                        try
                        {
                            // The token was copied before the source is disposed, and errors from
                            // disposing are ignored.
                            UpdateLanguageCancellationTokenSource?.Dispose();
                        }
                        catch
                        {
                        }

                        // A cancelled request ends the save quietly, with no failure modal.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        ModalOptions options = new ModalOptions
                        {
                            ModalKey = "SaveLanguageFailureModal",
                            TitleToken = "save_language_failure_title",
                            BodyToken = "save_language_failure_body",
                            OptionsTokens = Ok
                        };
                        _modalPresenter.PresentMultiOptionModal(options);
                    }
                }
            });

            // Flips between the two units, e.g. Metric becomes Imperial; any other value is left
            // as it is.
            ChangeUnitsCommand = ReactiveCommand.Create(() =>
            {
                if (CurrentUnitOfMeasurement == UnitsOfMeasure.Metric)
                {
                    CurrentUnitOfMeasurement = UnitsOfMeasure.Imperial;
                }
                else if (CurrentUnitOfMeasurement == UnitsOfMeasure.Imperial)
                {
                    CurrentUnitOfMeasurement = UnitsOfMeasure.Metric;
                }
            });
        }

        /// <summary>
        /// Returns Unit so it can serve as the CombineLatest selector. With an empty list or no
        /// language preference the index keeps its last value. Otherwise it is the position, in the
        /// sorted list, of the language whose Name equals the preference's Name, e.g. [French,
        /// German, Spanish] with German preferred gives 1, and no match gives -1. SelectedLanguage
        /// is not changed here.
        /// </summary>
        public Unit SetSelectedLanguageIndex(List<SupportedLanguage> supportedLanguages, UserData userData)
        {
            if (!supportedLanguages.Any() || userData.LanguagePreference == null)
            {
                return Unit.Default;
            }

            SelectedLanguageIndex = supportedLanguages.FindIndex(l => l.Name.Equals(userData.LanguagePreference.Name));

            return Unit.Default;
        }

        /// <summary>
        /// Imperial and Metric map to their header and description; any other value clears both
        /// labels to empty strings.
        /// </summary>
        private void UpdateUnitsLabels()
        {
            if (CurrentUnitOfMeasurement == UnitsOfMeasure.Imperial)
            {
                CurrentUnitOfMeasurementHeader = this.unitsOfMeasureImperial;
                CurrentUnitOfMeasurementDesc = this.unitsOfMeasureImperialDesc;
            }
            else if (CurrentUnitOfMeasurement == UnitsOfMeasure.Metric)
            {
                CurrentUnitOfMeasurementHeader = this.unitsOfMeasureMetric;
                CurrentUnitOfMeasurementDesc = this.unitsOfMeasureMetricDesc;
            }
            else
            {
                CurrentUnitOfMeasurementHeader = string.Empty;
                CurrentUnitOfMeasurementDesc = string.Empty;
            }
        }

        /// <summary>
        /// RaiseAndSetIfChanged notifies only when the value differs, so the WhenAnyValue pipelines
        /// above react only to real changes.
        /// </summary>
        public List<SupportedLanguage> SupportedLanguages
        {
            get => _supportedLanguages;
            set => this.RaiseAndSetIfChanged(ref _supportedLanguages, value);
        }

        public int SelectedLanguageIndex
        {
            get => _selectedLanguageIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedLanguageIndex, value);
        }

        public SupportedLanguage SelectedLanguage
        {
            get => _supportedLanguage;
            set => this.RaiseAndSetIfChanged(ref _supportedLanguage, value);
        }

        public UnitsOfMeasure CurrentUnitOfMeasurement
        {
            get => _currentUnitOfMeasurement;
            set => this.RaiseAndSetIfChanged(ref _currentUnitOfMeasurement, value);
        }

        public string CurrentUnitOfMeasurementHeader
        {
            get => _currentUnitOfMeasurementHeader;
            set => this.RaiseAndSetIfChanged(ref _currentUnitOfMeasurementHeader, value);
        }

        public string CurrentUnitOfMeasurementDesc
        {
            get => _currentUnitOfMeasurementDesc;
            set => this.RaiseAndSetIfChanged(ref _currentUnitOfMeasurementDesc, value);
        }

        public IObservable<bool> IsLoadingObservable { get; set; }

        public CancellationTokenSource UpdateLanguageCancellationTokenSource { get; private set; }

        /// <summary>
        /// Single OK button token for the language failure modal.
        /// </summary>
        public static string[] Ok = { "ok_button" };
    }
}
