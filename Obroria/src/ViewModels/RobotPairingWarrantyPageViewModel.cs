/*
 * Drives the warranty-registration step of robot pairing. It loads purchase locations on a
 * background task and stores them through the main thread. Each time the store's thing-name
 * projection emits, it copies model number, serial number and model type from the durable wizard
 * info. Field checks and the store's loading-spinner flag combine into CanRegisterRobot, which
 * gates a command that dispatches RegisterRobotSelected; a second command dispatches
 * SkipRobotRegistrationSelected without any check. The field refresh lives in a Do operator, so it
 * runs only while something subscribes to ThingNameObservable.
 */
using System;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Pairing;
using Obroria.RobotCore.Wizard;
using Obroria.Utils;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.Redux.Actions.RobotPairingWarrantyPage;
using Obroria.Redux.Actions.ErrorAlerts;
using System.Threading.Tasks;
using StructuredLogging;
using System.Linq;
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class RobotPairingWarrantyPageViewModel : ReactiveObject, IActivatableViewModel
    {
        private readonly ViewModelActivator _activator = new ViewModelActivator();
        private readonly IThingsService _thingsService;
        private readonly IPurchaseLocationsService _purchaseLocationsService;
        private readonly IStringProvider _stringProvider;
        private readonly IAppStore _appStore;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        /// <summary>
        /// Read once per instance from the static provider. It serves both as the on-screen
        /// placeholder and as the marker that validation treats as missing.
        /// </summary>
        private string dataUnknownLabel = TranslateExtension.StringProviderService.GetString("data_unknown_label");

        public ReactiveCommand<Unit, Unit> RegisterRobotCommand;
        public ReactiveCommand<Unit, Unit> SkipRobotRegistrationCommand;
        private DateTime _datePurchased = DateTime.Today;
        /// <summary>
        /// Static fields are initialised before any instance exists, so this reads -1 even though
        /// the constant is declared below it; the value is an index into
        /// AvailablePurchaseLocations.
        /// </summary>
        private int _selectedPurchaseLocation = UNSELECTED_PURCHASE_LOCATION;
        private static readonly int UNSELECTED_PURCHASE_LOCATION = -1;
        private string _robotModelNumber;
        private string _serialNumber;
        private string _thingName;
        private string _registerTitle;
        /// <summary>
        /// Also the fallback when the durable info is null at the time the thing name arrives.
        /// </summary>
        private ModelType _currentModelType = ModelType.IconPet;
        private string[] _availablePurchaseLocations;

        public RobotPairingWarrantyPageViewModel(IAppStore store,
                                                 IStringNameForModelType stringNameForModelType,
                                                 IThingsService thingsService,
                                                 IPurchaseLocationsService purchaseLocationsService,
                                                 IStringProvider stringProvider,
                                                 IXamarinFormsDevice xamarinFormsDevice,
                                                 IDurableWizardService durableWizardService)
        {
            // Starting with the placeholder keeps the register fields invalid until real values
            // arrive from the durable info.
            _robotModelNumber = dataUnknownLabel;
            _serialNumber = dataUnknownLabel;

            _thingsService = thingsService;
            _purchaseLocationsService = purchaseLocationsService;
            _stringProvider = stringProvider;
            _appStore = store;
            _xamarinFormsDevice = xamarinFormsDevice;

            // True only for a non-null array with at least one entry; null or an empty array gives
            // false.
            AvailablePurchaseLocationsObservable =
                this.WhenAnyValue(x => x.AvailablePurchaseLocations, (locations) =>
                    locations != null && locations.Length > 0
                );

            // CombineLatest emits nothing until both the store projection and the locations check
            // have produced a value. After that it is true only while both are true.
            LoadingSpinnerIsVisibleObservable =
                Observable.CombineLatest(
                    _appStore.Observe(Projections.LoadingSpinnerVisible),
                    AvailablePurchaseLocationsObservable,
                    (loadingSpinner, availablePurchaseLocations) =>
                        loadingSpinner && availablePurchaseLocations
                );

            // Started without awaiting; any failure is handled inside the task by logging and
            // dispatching an error alert.
            GetPurchaseLocations();

            // The first lambda value is SerialNumber. For example, serial "A1", model "M2" and
            // location 0 give true, while location -1 or either field equal to the unknown label
            // gives false.
            RegisterRobotFieldsValidObservable =
                this.WhenAnyValue(
                    x => x.SerialNumber,
                    x => x.RobotModelNumber,
                    x => x.SelectedPurchaseLocation,
                    (thingName, model, purchaseLocation) =>
                        !string.IsNullOrEmpty(thingName) &&
                        purchaseLocation != UNSELECTED_PURCHASE_LOCATION &&
                        !thingName.Equals(dataUnknownLabel) &&
                        !string.IsNullOrEmpty(model) &&
                        !model.Equals(dataUnknownLabel)
                );

            // Used as the register command's canExecute, so the button stays disabled until both
            // inputs have emitted at least once.
            CanRegisterRobot =
                Observable.CombineLatest(
                    LoadingSpinnerIsVisibleObservable,
                    RegisterRobotFieldsValidObservable,
                    (loadingSpinnerVisible, registerRobotFieldsValid) => !loadingSpinnerVisible && registerRobotFieldsValid
                );

            ThingNameObservable =
                _appStore.Observe(Projections.ThingNameForRobot)
                         .Do(thingName =>
                             {
                                // DurableInfo is reread on every emission; when it is null, both
                                // fields fall back to the placeholder and the model type falls
                                // back to IconPet.
                                var info = durableWizardService.DurableInfo;
                                RobotModelNumber = info?.ModelNumber ?? dataUnknownLabel;
                                SerialNumber = info?.SerialNumber ?? dataUnknownLabel;
                                ThingName = thingName;
                                _currentModelType = info?.ProductType.ModelType ?? ModelType.IconPet;

                                // Recomputed here because the title depends on the model type just
                                // read.
                                RegisterTitle = stringNameForModelType.GetProductSpecificTextForModelType(
                                    StringNameForModelType.StringName.RegisterRobotTitle, _currentModelType);
                         });

            RegisterRobotCommand = ReactiveCommand.Create(() => {
                // Checks the index against the array length before indexing. With 3 locations,
                // index 2 passes and index 3 is rejected, and the unselected value -1 is rejected
                // too.
                if (AvailablePurchaseLocations != null && (AvailablePurchaseLocations.Count() > SelectedPurchaseLocation) && (SelectedPurchaseLocation != UNSELECTED_PURCHASE_LOCATION)) {
                    var selectedPurchaseLocation = AvailablePurchaseLocations[SelectedPurchaseLocation];
                    _appStore.Dispatch(new RegisterRobotSelected(
                       RobotModelNumber,
                       SerialNumber,
                       ThingName,
                       DatePurchased,
                       selectedPurchaseLocation,
                       _currentModelType,
                       false));
                }
            }, CanRegisterRobot);

            // Created with no canExecute observable, so skipping is always available.
            SkipRobotRegistrationCommand = ReactiveCommand.Create(() => _appStore.Dispatch(new SkipRobotRegistrationSelected(ThingName, RobotModelNumber)));
        }

        private Task GetPurchaseLocations()
        {
            return Task.Run(async () => {
                try {
                    // The await runs on a thread-pool thread because of Task.Run.
                    string[] availablePurchaseLocations = await _purchaseLocationsService.GetAvailablePurachaseLocations();
                    // The property feeds bound UI and the observables above, so it is set on the
                    // main thread. If the fetch fails it stays null, and registration stays
                    // disabled.
                    _xamarinFormsDevice.BeginInvokeOnMainThread(() => {
                        AvailablePurchaseLocations = availablePurchaseLocations;
                    });
                } catch (Exception ex) {
                    StructuredLogger.Error($"Error in getting purchase locations: {ex}");
                    string errorTitle = _stringProvider.GetString("error_dialog_title");
                    string errorDescription = _stringProvider.GetString("error_retrieving_purchase_locations");
                    _appStore.Dispatch(new ShowErrorAlert(errorTitle, errorDescription));
                }
            });
        }

        /// <summary>
        /// Implemented explicitly, so the activator is reached only through the
        /// IActivatableViewModel interface.
        /// </summary>
        ViewModelActivator IActivatableViewModel.Activator => _activator;

        public string RobotModelNumber
        {
            get => _robotModelNumber;
            set => this.RaiseAndSetIfChanged(ref _robotModelNumber, value);
        }

        public string SerialNumber
        {
            get => _serialNumber;
            set => this.RaiseAndSetIfChanged(ref _serialNumber, value);
        }

        public string ThingName
        {
            get => _thingName;
            set => this.RaiseAndSetIfChanged(ref _thingName, value);
        }

        public string RegisterTitle
        {
            get => _registerTitle;
            set => this.RaiseAndSetIfChanged(ref _registerTitle, value);
        }

        public DateTime DatePurchased
        {
            get => _datePurchased;
            set => this.RaiseAndSetIfChanged(ref _datePurchased, value);
        }

        public int SelectedPurchaseLocation
        {
            get => _selectedPurchaseLocation;
            set => this.RaiseAndSetIfChanged(ref _selectedPurchaseLocation, value);
        }

        public string[] AvailablePurchaseLocations
        {
            get => _availablePurchaseLocations;
            set => this.RaiseAndSetIfChanged(ref _availablePurchaseLocations, value);
        }

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; set; }

        public IObservable<bool> CanRegisterRobot { get; set; }
        public IObservable<string> ThingNameObservable { get; set; }

        public IObservable<bool> RegisterRobotFieldsValidObservable { get; set; }

        /// <summary>
        /// Get-only because it is built once in the constructor from AvailablePurchaseLocations.
        /// </summary>
        public IObservable<bool> AvailablePurchaseLocationsObservable { get; }
    }
}
