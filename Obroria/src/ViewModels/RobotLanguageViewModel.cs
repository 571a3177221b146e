/*
 * Drives a screen for changing a robot's display language. Initialize sets ThingName and builds a
 * device stream whose side effects track docking state. Activation reacts to ThingName by asking
 * the cloud firmware updater for the language packs of the device's base model, then fills
 * AvailableLanguages and preselects the robot's current language. Changing SelectedLanguage
 * enables the update button only when it differs from DeviceLanguage. The update handler requires
 * a docked robot and calls RequestLanguageOta; on success it dispatches LanguageUpdateStarted
 * through UpdateStartedCommand, otherwise it re-enables the button and shows an error, posting
 * UI-bound changes through BeginInvokeOnMainThread.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.RobotLanguagePage;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.Models;
using Obroria.Ui;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;
using System.Reactive;
using System.Collections.Generic;


namespace Obroria.ViewModels
{
	public class RobotLanguageViewModel : ViewModelBase
	{
        bool _updateLanguageButtonEnabled = false;
        string _thingName = string.Empty;
        /// <summary>
        /// Empty-named placeholders. The constructor replaces both with placeholders whose
        /// TranslatedName is the localized not_available string, and these stay shown until a
        /// loaded locale matches the robot's language.
        /// </summary>
        SupportedLanguage _deviceLanguage = new SupportedLanguage(string.Empty);
        SupportedLanguage _selectedLanguage = new SupportedLanguage(string.Empty);
        List<SupportedLanguage> _availableLanguages = new List<SupportedLanguage>();
        string _errorMessage = string.Empty;
        bool _errorMessageVisible = false;

        public ReactiveCommand<Unit, Unit> RobotLanguageChangeCommand;
        public ReactiveCommand<Unit, Unit> UpdateLanguageCommand;
        public ReactiveCommand<Unit, Unit> UpdateStartedCommand;

        readonly IThingsService _thingsService;
        readonly ICloudFirmwareUpdater _cloudFirmwareUpdater;
        readonly IStringProvider _stringProvider;
        readonly IXamarinFormsDevice _xamarinFormsDevice;
   
        ConnectedDevice _currentConnectedDevice;
        public IObservable<ConnectedDevice> ConnectedDeviceObservable { get; set; }

        public ConnectedDevice CurrentConnectedDevice
        {
            get => _currentConnectedDevice;
            set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value);
        }

        public bool UpdateLanguageButtonEnabled
        {
            get => _updateLanguageButtonEnabled;
            set => this.RaiseAndSetIfChanged(ref _updateLanguageButtonEnabled, value);
        }

        public SupportedLanguage DeviceLanguage
        {
            get => _deviceLanguage;
            set => this.RaiseAndSetIfChanged(ref _deviceLanguage, value);
        }

        public SupportedLanguage SelectedLanguage
        {
            get => _selectedLanguage;
            set => this.RaiseAndSetIfChanged(ref _selectedLanguage, value);
        }

        public List<SupportedLanguage> AvailableLanguages
        {
            get => _availableLanguages;
            set => this.RaiseAndSetIfChanged(ref _availableLanguages, value);
        }

        public string ThingName
        {
            get => _thingName;
            set => this.RaiseAndSetIfChanged(ref _thingName, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => this.RaiseAndSetIfChanged(ref _errorMessage, value);
        }

        /// <summary>
        /// Whether the error message is visible
        /// </summary>
        public bool ErrorMessageVisible
        {
            get => _errorMessageVisible;
            set => this.RaiseAndSetIfChanged(ref _errorMessageVisible, value);
        }

        public RobotLanguageViewModel(
            IThingsService thingsService,
            ICloudFirmwareUpdater cloudFirmwareUpdater,
            IStringProvider stringProvider,
            IXamarinFormsDevice xamarinFormsDevice,
            IAppStore store)
        {
            _thingsService = thingsService;
            _cloudFirmwareUpdater = cloudFirmwareUpdater;
            _stringProvider = stringProvider;
            _xamarinFormsDevice = xamarinFormsDevice;

            _deviceLanguage = new SupportedLanguage(string.Empty)
            {
                TranslatedName = _stringProvider.GetString("not_available")
            };

            _selectedLanguage = new SupportedLanguage(string.Empty)
            {
                TranslatedName = _stringProvider.GetString("not_available")
            };

            // Wraps the async handler, so the command completes only after the request and its
            // follow-up have finished.
            UpdateLanguageCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                await onUpdateLanguageButtonClick();
            });

            // Invoked by the update handler only after a successful request; it reports the start
            // to the store using the thing name last set through ThingName.
            UpdateStartedCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new LanguageUpdateStarted(_thingName));
            });

            this.WhenActivated(disposable =>
            {
                // WhenAnyValue emits the current ThingName on activation and again on every
                // change, so the language list is reloaded each time.
                this.WhenAnyValue(vm => vm.ThingName)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do(async newThingName =>
                    {
                        // Do does not await the async lambda, so a failed load must be caught
                        // inside it rather than by the observable. The failure is logged and the
                        // previous lists stay in place.
                        try
                        {
                            await onThingNameChange(newThingName);
                        }
                        catch (Exception ex)
                        {
                            StructuredLogger.Error("Exception raised when loading available languages: " + ex.ToString());
                        }
                    })
                    .Subscribe()
                    .DisposeWith(disposable);

                // Also emits the current selection on activation, so the button state is
                // recomputed at once and after every pick.
                this.WhenAnyValue(vm => vm.SelectedLanguage)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Do((SupportedLanguage newSelectedLanguage) =>
                    {
                        onLanguageSelected(newSelectedLanguage);
                    })
                    .Subscribe()
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Tells the robot to update its language if the user clicked on a new language
        /// </summary>
        public async Task onUpdateLanguageButtonClick()
        {
            // Checks the device last stored by onThingNameChange or by the device stream. When the
            // robot is not docked, this only shows the dock prompt and sends nothing, leaving the
            // button state unchanged.
            if (_currentConnectedDevice.OperationMode != OperationStatusType.Docked)
            {
                _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                {
                    ErrorMessage = _stringProvider.GetString("dock_to_update_language");
                    ErrorMessageVisible = true;
                });

                return;
            }

            // Disabled before the request so the button cannot start a second request while this
            // one is pending.
            UpdateLanguageButtonEnabled = false;

            bool requestPublishSuccess = false;
            try
            {
                // UI might have shown an error message before, remove it
                _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                {
                    ErrorMessage = "";
                    ErrorMessageVisible = false;
                });

                // Sends the selected locale's Name for the robot's thing; a false result and a
                // thrown exception are both treated as failure below.
                requestPublishSuccess = await _cloudFirmwareUpdater.RequestLanguageOta(_currentConnectedDevice.ThingName, _selectedLanguage.Name);
            }
            catch (Exception ex)
            {
                StructuredLogger.Error("Exception raised when kicking off cloud updater: " + ex.ToString());
                requestPublishSuccess = false;
            }

            // only update the save button if publish was not successfull to give success animation a chance to disappear first
            if (requestPublishSuccess)
            {
                // On success the button stays disabled and the store is told the update began;
                // awaiting Execute waits for that dispatch to finish.
                await UpdateStartedCommand.Execute();
            }
            else
            {
                // Re-enables the button so the user can retry, and replaces any earlier message
                // with a generic update error.
                _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                {
                    UpdateLanguageButtonEnabled = true;
                    ErrorMessage = _stringProvider.GetString("error_updating_language");
                    ErrorMessageVisible = true;
                });
            }
        }

        /// <summary>
        /// Updates the languages list with what is available for the given <c>thingName</c>
        ///
        /// <param name="newThingName">the name of the ThingName in which to retrieve the languages from </param>
        public async Task onThingNameChange(string newThingName)
        {
            // Takes a one-time snapshot of the thing: its base model number picks the language
            // packs, and DurableUILanguage identifies the robot's current locale.
            _currentConnectedDevice = _thingsService.GetThing(newThingName);
            
            string[] locales = await _cloudFirmwareUpdater.GetAvailableLanguagePacks(_currentConnectedDevice.BaseModelNumber);

            var tmpLanguages = new List<SupportedLanguage> ();

            // Example: locales en and fr with DurableUILanguage fr give two entries whose
            // TranslatedName comes from keys language_en and language_fr, and DeviceLanguage
            // becomes the fr entry. With no match, DeviceLanguage keeps its previous value.
            foreach (var locale in locales)
            {   
                var language = new SupportedLanguage(locale)
                {
                    TranslatedName = _stringProvider.GetString("language_" + locale)
                };

                if (language.Name.Equals(_currentConnectedDevice.DurableUILanguage))
                {
                    DeviceLanguage = language;
                }

                tmpLanguages.Add(language);
            }

            // The list and selection are replaced together on the main thread; because a new list
            // object is assigned, a change is raised even when its contents equal the old list.
            _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
            {
                AvailableLanguages = tmpLanguages;
                // Preselecting the robot's own language makes onLanguageSelected disable the
                // update button until the user picks a different locale.
                SelectedLanguage = _deviceLanguage;
            });
        }

        /// <summary>
        /// Sets whether the updatlanguagenButton should be enables based on if the new selected language is the same as the device language
        /// <param name="newSelectedLanguage"> the newly selected supported language to setup the UI bindings with </param>
        /// </summary>
        public void onLanguageSelected(SupportedLanguage newSelectedLanguage)
        {
            // A null selection leaves the button state as it was.
            if(newSelectedLanguage != null)
            {
                // Compares by Name, so a different object with the same locale still counts as
                // unchanged.
                UpdateLanguageButtonEnabled = !newSelectedLanguage.Name.Equals(_deviceLanguage.Name);
            }
        }

        /// <summary>
        /// Initializes the ViewModel with the specified <c>thingName</c>.
        /// <param name="thingName"> the thing name to use to retrieve some robot values, such as robot language </param>
        /// </summary>
        public void Initialize(string thingName)
        {
            // When the view is active, setting ThingName triggers the activation pipeline that
            // reloads languages; the error fields are cleared so an earlier message is not carried
            // over.
            ThingName = thingName;
            ErrorMessageVisible = false;
            ErrorMessage = "";
            // Do only attaches side effects: they run for each item once something subscribes to
            // ConnectedDeviceObservable, and null items are skipped.
            ConnectedDeviceObservable = _thingsService.ThingObservable(thingName)
                .Do((device) =>
                {
                    if(device != null)
                    {
                        CurrentConnectedDevice = device;
                        StructuredLogger.Debug($"THING OBSERVABLE: Dock Status: {device.OperationMode.ToString()} _curr: {_currentConnectedDevice.OperationMode.ToString()}");
                        // The prompt is shown whenever the robot leaves the dock and hidden again
                        // when it returns.
                        if(_currentConnectedDevice.OperationMode != OperationStatusType.Docked)
                        {
                            _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                            {
                                ErrorMessage = _stringProvider.GetString("dock_to_update_language");
                                ErrorMessageVisible = true;
                            });
                        }
                        else if(ErrorMessage.Equals(_stringProvider.GetString("dock_to_update_language")))
                        {
                            _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                            {
                                ErrorMessage = "";
                                ErrorMessageVisible = false;
                            });
                        }
                    }
                });
        }
    }
}
