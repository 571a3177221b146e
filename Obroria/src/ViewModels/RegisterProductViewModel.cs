/*
 * Drives a product registration form: it loads the purchase location list on a background task,
 * derives validity and error-visibility flags from the entered values, and submits a registration
 * through the API client when every field passes. The constructor stores its services and starts
 * the location fetch at once, but the validity helpers, the purchase location projection and both
 * commands are built only inside WhenActivated, so they stay null until the view activates the
 * model. Loading state and error alerts go out as actions dispatched to the shared app store.
 * After a successful submission the form fields are reset and a success action is dispatched.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.RegisterProductPage;
using static Obroria.Redux.Projections;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Products;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;

namespace Obroria.ViewModels
{
    public class RegisterProductViewModel : ReactiveObject, IActivatableViewModel
    {
        #region Properties

        /// <summary>
        /// Emits true only while the store reports the spinner as visible and a non-empty location
        /// list has arrived; it emits nothing until both sources have produced a value.
        /// </summary>
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }

        private string[] _availablePurchaseLocations;
        /// <summary>
        /// Assigned by the background fetch on the main thread; null until then, and it stays null
        /// if the fetch fails.
        /// </summary>
        public string[] AvailablePurchaseLocations
        {
            get => _availablePurchaseLocations;
            set => this.RaiseAndSetIfChanged(ref _availablePurchaseLocations, value);
        }

        /// <summary>
        /// Helpers behind the read-only validity and error flags; each one is replaced on every
        /// activation and disposed with it, so reading a wrapping property before the first
        /// activation dereferences a null helper.
        /// </summary>
        ObservableAsPropertyHelper<bool> _hasValidModelNumber;
        public bool HasValidModelNumber => _hasValidModelNumber.Value;
        
        ObservableAsPropertyHelper<bool> _showModelNumberError;
        public bool ShowModelNumberError => _showModelNumberError.Value;

        private string _modelNumber = null;
        public string ModelNumber
        {
            get => _modelNumber;
            set => this.RaiseAndSetIfChanged(ref _modelNumber, value);
        }

        ObservableAsPropertyHelper<bool> _hasValidSerialNumber;
        public bool HasValidSerialNumber => _hasValidSerialNumber.Value;

        ObservableAsPropertyHelper<bool> _showSerialNumberError;
        public bool ShowSerialNumberError => _showSerialNumberError.Value;

        private string _serialNumber = null;
        public string SerialNumber
        {
            get => _serialNumber;
            set => this.RaiseAndSetIfChanged(ref _serialNumber, value);
        }

        ObservableAsPropertyHelper<bool> _hasValidDatePurchased;
        public bool HasValidDatePurchased => _hasValidDatePurchased.Value;

        ObservableAsPropertyHelper<bool> _showDatePurchasedError;
        public bool ShowDatePurchasedError => _showDatePurchasedError.Value;

        /// <summary>
        /// Starts at today's date; only DateTime.MinValue counts as an invalid purchase date.
        /// </summary>
        private DateTime _datePurchased = DateTime.Today;
        public DateTime DatePurchased
        {
            get => _datePurchased;
            set => this.RaiseAndSetIfChanged(ref _datePurchased, value);
        }

        ObservableAsPropertyHelper<bool> _hasValidSelectedPurchaseLocation;
        public bool HasValidSelectedPurchaseLocation => _hasValidSelectedPurchaseLocation.Value;
        
        ObservableAsPropertyHelper<bool> _showSelectedPurchaseLocationError;
        public bool ShowSelectedPurchaseLocationError => _showSelectedPurchaseLocationError.Value;

        private string _selectedPurchaseLocation;
        public string SelectedPurchaseLocation
        {
            get => _selectedPurchaseLocation;
            set => this.RaiseAndSetIfChanged(ref _selectedPurchaseLocation, value);
        }

        ObservableAsPropertyHelper<bool> _hasValidOtherPurchaseLocation;
        public bool HasValidOtherPurchaseLocation => _hasValidOtherPurchaseLocation.Value;
        
        ObservableAsPropertyHelper<bool> _showOtherPurchaseLocationError;
        public bool ShowOtherPurchaseLocationError => _showOtherPurchaseLocationError.Value;

        private string _otherPurchaseLocation = null;
        public string OtherPurchaseLocation
        {
            get => _otherPurchaseLocation;
            set => this.RaiseAndSetIfChanged(ref _otherPurchaseLocation, value);
        }

        /// <summary>
        /// True while the selected entry equals OtherPurchaseLocationToken, the localized label of
        /// the free-text option.
        /// </summary>
        ObservableAsPropertyHelper<bool> _otherPurchaseLocationIsSelected;
        public bool OtherPurchaseLocationIsSelected => _otherPurchaseLocationIsSelected.Value;

        /// <summary>
        /// The location that is actually submitted: the typed text when the other option is chosen,
        /// otherwise the selected list entry.
        /// </summary>
        ObservableAsPropertyHelper<string> _purchaseLocation;
        public string PurchaseLocation => _purchaseLocation.Value;
        /// <summary>
        /// True when the location list is non-null and has at least one entry; it also gates the
        /// spinner observable.
        /// </summary>
        public IObservable<bool> PurchaseLocationObservable { get; }

        #endregion

        #region Reactive Commands

        /// <summary>
        /// Null until activation; each activation builds a new command instance.
        /// </summary>
        public ReactiveCommand<Unit, Unit> RegisterCommand;
        public ReactiveCommand<Unit, Unit> ScanQRCodeCommand;

        #endregion

        #region Constructors

        public RegisterProductViewModel(
            IAppStore store,
            IObroriaApiClient apiClient,
            IStringProvider stringProvider,
            IStringNameForModelType stringNameForModelType,
            IPurchaseLocationsService purchaseLocationsService,
            IXamarinFormsDevice xamarinFormsDevice,
            IProductService productService)
        {
            // The API client is not stored in a field; only the register command's closure
            // captures it.
            _store = store;
            _stringProvider = stringProvider;
            _stringNameForModelType = stringNameForModelType;
            _purchaseLocationsService = purchaseLocationsService;
            _xamarinFormsDevice = xamarinFormsDevice;
            _productService = productService;

            this.PurchaseLocationObservable = this.WhenAnyValue(v => v.AvailablePurchaseLocations, (purchaseLocations) => purchaseLocations != null && purchaseLocations.Length != 0);
            this.LoadingSpinnerIsVisibleObservable = store.Observe(LoadingSpinnerVisible).CombineLatest(this.PurchaseLocationObservable, (loadingSpinner, availablePurchaseLocations) => loadingSpinner && availablePurchaseLocations);


            // Started without awaiting, so construction does not wait on the network; the result
            // or the failure arrives later through the main-thread callback or an error alert.
            GetPurchaseLocations();

            this.WhenActivated(disposable =>
            {
                // Must be created before the purchase location projection, which observes
                // OtherPurchaseLocationIsSelected.
                _otherPurchaseLocationIsSelected = this
                    .WhenAnyValue(vm => vm.SelectedPurchaseLocation, location => location == OtherPurchaseLocationToken)
                    .ToProperty(this, vm => vm.OtherPurchaseLocationIsSelected, initialValue: false)
                    .DisposeWith(disposable);

                // Example: choosing the other-label entry and typing a shop name makes
                // PurchaseLocation that shop name; picking a regular entry makes it that entry and
                // ignores any typed text.
                _purchaseLocation = this
                    .WhenAnyValue(vm => vm.SelectedPurchaseLocation, vm => vm.OtherPurchaseLocation, vm => vm.OtherPurchaseLocationIsSelected, (selected, other, useOther) => useOther ? other : selected)
                    .ToProperty(this, vm => vm.PurchaseLocation)
                    .DisposeWith(disposable);

                // Each validity stream is kept in a local so the same source can feed both its
                // validity flag and, further down, its error flag.
                var modelNumberValidity = this.WhenAnyValue(vm => vm.ModelNumber, m => !string.IsNullOrEmpty(m));
                _hasValidModelNumber = modelNumberValidity
                    .ToProperty(this, vm => vm.HasValidModelNumber)
                    .DisposeWith(disposable);

                var serialNumberValidity = this.WhenAnyValue(vm => vm.SerialNumber, serialNumber => !string.IsNullOrEmpty(serialNumber));
                _hasValidSerialNumber = serialNumberValidity
                    .ToProperty(this, vm => vm.HasValidSerialNumber)
                    .DisposeWith(disposable);

                var datePurchasedValidity = this.WhenAnyValue(vm => vm.DatePurchased, d => d != DateTime.MinValue);
                _hasValidDatePurchased = datePurchasedValidity
                    .ToProperty(this, vm => vm.HasValidDatePurchased)
                    .DisposeWith(disposable);

                var selectedPurchaseLocationValidity = this.WhenAnyValue(
                    vm => vm.SelectedPurchaseLocation,
                    l => !string.IsNullOrEmpty(l));
                _hasValidSelectedPurchaseLocation = selectedPurchaseLocationValidity
                    .ToProperty(this, vm => vm.HasValidSelectedPurchaseLocation)
                    .DisposeWith(disposable);

                // Constrains the free-text field only when the other option is chosen; with a
                // regular entry selected this is true even if the text is empty.
                var otherPurchaseLocationValidity = this.WhenAnyValue(
                    vm => vm.OtherPurchaseLocationIsSelected,
                    vm => vm.OtherPurchaseLocation,
                    (useOther, other) => !useOther || !string.IsNullOrEmpty(other));
                _hasValidOtherPurchaseLocation = otherPurchaseLocationValidity
                    .ToProperty(this, vm => vm.HasValidOtherPurchaseLocation)
                    .DisposeWith(disposable);

                RegisterCommand = ReactiveCommand.CreateFromTask(async () =>
                {
                    // Reads the current helper values; an invalid form returns here before any
                    // loading action, but the command still completes, and that completion is what
                    // first lets the error flags below emit.
                    var hasValidArguments = HasValidModelNumber && HasValidSerialNumber && HasValidDatePurchased && HasValidSelectedPurchaseLocation && HasValidOtherPurchaseLocation;
                    if (!hasValidArguments) return;

                    // Paired with LoadingComplete in the finally block, so the loading state is
                    // cleared after success, after a failed response and after a thrown exception.
                    store.Dispatch(new LoadingStarted());

                    var payload = new RegisterProductPayload
                    {
                        ModelNumber = ModelNumber,
                        SerialNumber = SerialNumber,
                        DatePurchased = DatePurchased,
                        PurchaseLocation = PurchaseLocation
                    };

                    try
                    {
                        var result = await apiClient.RegisterProduct(payload);

                        if (!result.IsSuccess)
                        {
                            // Example: a 422 response maps to AlreadyRegistered and shows
                            // model-specific text; any other failed status, such as 500, maps to
                            // General.
                            var code = (int)result.StatusCode == 422 ?
                                ProductRegistrationErrorCode.AlreadyRegistered :
                                ProductRegistrationErrorCode.General;
                            ShowErrorAlert(code, ModelNumber);
                        }
                        else
                        {
                            // The fields are cleared only after a successful response; the failure
                            // paths keep the entered values, and ShowErrorAlert still reads the
                            // model number.
                            ModelNumber = null;
                            SerialNumber = null;
                            DatePurchased = DateTime.Now;
                            SelectedPurchaseLocation = null;
                            OtherPurchaseLocation = null;

                            store.Dispatch(new ProductRegistrationSucceeded());
                        }
                    }
                    catch (Exception)
                    {
                        // Client or network exceptions are reported as a general failure instead
                        // of leaving the command.
                        ShowErrorAlert(ProductRegistrationErrorCode.General, ModelNumber);
                    }
                    finally
                    {
                        store.Dispatch(new LoadingComplete());
                    }

                }).DisposeWith(disposable);

                // CombineLatest needs an emission from RegisterCommand, which comes only when an
                // execution completes, so no field shows an error before the first register
                // attempt; after that, each validity change sets its error flag at once.
                Func<IObservable<bool>, IObservable<bool>> showError = validity => validity
                    .CombineLatest(RegisterCommand, (valid, _) => !valid);

                _showModelNumberError = showError(modelNumberValidity)
                    .ToProperty(this, vm => vm.ShowModelNumberError)
                    .DisposeWith(disposable);

                _showSerialNumberError = showError(serialNumberValidity)
                    .ToProperty(this, vm => vm.ShowSerialNumberError)
                    .DisposeWith(disposable);

                _showDatePurchasedError = showError(datePurchasedValidity)
                    .ToProperty(this, vm => vm.ShowDatePurchasedError)
                    .DisposeWith(disposable);

                _showSelectedPurchaseLocationError = showError(selectedPurchaseLocationValidity)
                    .ToProperty(this, vm => vm.ShowSelectedPurchaseLocationError)
                    .DisposeWith(disposable);

                _showOtherPurchaseLocationError = showError(otherPurchaseLocationValidity)
                    .ToProperty(this, vm => vm.ShowOtherPurchaseLocationError)
                    .DisposeWith(disposable);

                ScanQRCodeCommand = ReactiveCommand
                    .Create(() => { })
                    .DisposeWith(disposable);
            });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fetches on the thread pool, then assigns AvailablePurchaseLocations on the main thread,
        /// because that property raises change notifications.
        /// </summary>
        Task GetPurchaseLocations() => Task.Run(async () =>
        {
            try
            {
                var locations = await this._purchaseLocationsService.GetAvailablePurachaseLocations();
                var availablePurchaseLocations = locations;
                _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                {
                    AvailablePurchaseLocations = availablePurchaseLocations;
                });
            }
            catch(Exception ex)
            {
                // On failure the list stays null, so PurchaseLocationObservable stays false and
                // the spinner condition cannot become true; a critical error alert is dispatched
                // instead.
                StructuredLogger.Error($"Error in getting purchase locations: {ex}");

                var errorTitle = _stringProvider.GetString("error_dialog_title");
                var errorDescription = _stringProvider.GetString("error_retrieving_purchase_locations");

                _store.Dispatch(new ShowErrorAlert(errorTitle, errorDescription, "icon_warning_critical"));
            }
        });

        /// <summary>
        /// Picks the alert text by error code: AlreadyRegistered uses model-specific strings chosen
        /// by the product type of the given model number, and any other code uses the general
        /// registration strings.
        /// </summary>
        void ShowErrorAlert(ProductRegistrationErrorCode code, string modelNumber)
        {
            string title = string.Empty, description = string.Empty;
            var modelType = ModelType.SmartClean1;

            try
            {
                // Only InvalidModelNumberException is caught here; any other exception from the
                // product lookup propagates out of this method.
                modelType = _productService.GetProductType(modelNumber).ModelType;

            }
            catch (InvalidModelNumberException ex)
            {
                StructuredLogger.Error($"Prevented a crash here: {ex}");
                // The app was crashing here when the exception InvalidModelNumberException
                // was thrown and not caught. This try/catch prevents the crash, sets the
                // model type to 'SmartClean 1', and shows the alert with the description specific
                // to the SmartClean 1. This if fine because it describes the general model serial number 
                // which is common across all models.
            }

            if (code == ProductRegistrationErrorCode.AlreadyRegistered)
            {
                //Get product specific strings
                title = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RegisterRobotErrorTitle, modelType);
                description = _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RegisterRobotErrorBody, modelType);
            }
            else
            {
                //Get general strings.
                title = _stringProvider.GetString("registration_error_title");
                description = _stringProvider.GetString("registration_error_body");
            }
            // Both branches end in the same critical-warning alert action; only the title and
            // description differ.
            _store.Dispatch(new ShowErrorAlert(title, description, "icon_warning_critical"));
        }

        #endregion

        #region IActivatableViewModel Conformance

        readonly ViewModelActivator _activator = new ViewModelActivator();
        /// <summary>
        /// Explicit implementation that WhenActivated uses to decide when to build and dispose the
        /// activation-scoped helpers and commands.
        /// </summary>
        ViewModelActivator IActivatableViewModel.Activator => _activator;

        #endregion

        #region Interface conformance

        /// <summary>
        /// Resolved once for the type from the global string provider, so it holds the label text
        /// as it was when the type was initialized; the selected entry must match this exact text.
        /// </summary>
        static readonly string OtherPurchaseLocationToken = Internationalization.TranslateExtension
            .StringProviderService.GetString("registration_other_purchase_location_label");

        /// <summary>
        /// Kept for use outside the constructor: the location fetch, the alert builder and the
        /// model-specific string lookup.
        /// </summary>
        private IAppStore _store;
        private IStringProvider _stringProvider;
        private IStringNameForModelType _stringNameForModelType;
        private readonly IPurchaseLocationsService _purchaseLocationsService;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IProductService _productService;

        #endregion
    }
}
