/*
 * Collects a robot's model number, serial number, Wi-Fi SSID and Wi-Fi password typed by hand,
 * checks each field as it is set, and on Next starts the durable Wi-Fi pairing wizard. Each input
 * setter recomputes its Valid flag, but the matching Show…Error flag can only turn true after the
 * Next command has set startCheckingValidation, so errors stay hidden until the first attempt.
 * When Next finds all four fields valid, it looks up the product type for the chosen model number.
 * It then builds a DurableWifiConnectionInfo from the prefixed, corrected SSID and the extracted
 * serial and hands it to the wizard service. The store supplies the loading spinner state and the
 * current model type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.FindProductDetailsSelectionPage;
using Obroria.Redux.Actions.ScanQRCodePage;
using Obroria.RobotCore;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Pairing;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Modals;
using Obroria.Ui.Pairing;
using ReactiveUI;
using StructuredLogging;

namespace Obroria.ViewModels
{
    public class QRCodeManualEntryViewModel : ReactiveObject, IActivatableViewModel
    {
        private readonly IAppStore _store;

        private readonly IAnalyticsService _analyticsService;

        private readonly IProductService _productService;

        public readonly ViewModelActivator Activator = new ViewModelActivator();

        ViewModelActivator IActivatableViewModel.Activator => Activator;

        public ReactiveCommand<Unit, Unit> NextSelectedCommand;

        public ReactiveCommand<Unit, Unit> ShowFindProductDetailsHelpScreen;

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }

        public IObservable<ModelType> CurrentModelTypeObservable { get; }

        private readonly IModalPresenter _modalPresenter;

        private readonly IDurableWizardService _durableWizardService;

        /// <summary>
        /// Filled on each activation from the model numbers of the sub-SKUs of the wizard's
        /// selected model type.
        /// </summary>
        private List<string> _modelNumberOptions;

        public List<string> ModelNumberOptions
        {
            get => _modelNumberOptions;
            set => this.RaiseAndSetIfChanged(ref _modelNumberOptions, value);
        }

        private int _selectedModelNumberIndex = 0;

        public int SelectedModelNumberIndex
        {
            get => _selectedModelNumberIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedModelNumberIndex, value);
        }

        /// <summary>
        /// False until Next is first pressed; while false the setters update the Valid flags but
        /// leave every Show…Error flag false, and once true it stays true, so later edits show or
        /// clear errors immediately.
        /// </summary>
        private bool startCheckingValidation = false;

        private string _selectedModelNumber;

        public string SelectedModelNumber
        {
            get => _selectedModelNumber;
            set
            {
                // Validity is computed from the incoming value before the backing field changes;
                // any non-empty string counts here, and the real check against known products
                // happens in ValidateModelNumber.
                ValidRobotModelNumber = !string.IsNullOrEmpty(value);
                ShowRobotModelNumberError = !ValidRobotModelNumber && startCheckingValidation;
                this.RaiseAndSetIfChanged(ref _selectedModelNumber, value);
            }
        }

        private bool _showRobotModelNumberError;

        public bool ShowRobotModelNumberError
        {
            get => _showRobotModelNumberError;
            set => this.RaiseAndSetIfChanged(ref _showRobotModelNumberError, value);
        }

        private bool _validRobotModelNumber;

        public bool ValidRobotModelNumber
        {
            get => _validRobotModelNumber;
            set => this.RaiseAndSetIfChanged(ref _validRobotModelNumber, value);
        }

        private string _robotSerialNumber;

        /// <summary>
        /// The ten-digit run extracted from the typed serial; this, not the raw text, goes into the
        /// pairing info. It is empty when no such run exists.
        /// </summary>
        private string _realRobotSerial = "";

        public string RobotSerialNumber
        {
            get => _robotSerialNumber;
            set
            {
                // The field must be stored first because SanitizeAndValidateSerialNumber reads
                // RobotSerialNumber; validating before the assignment would check the previous
                // value. The length test also skips the regex for inputs shorter than ten
                // characters.
                this.RaiseAndSetIfChanged(ref _robotSerialNumber, value);
                ValidSerialNumber = !string.IsNullOrEmpty(value) && value.Length >= 10 && SanitizeAndValidateSerialNumber();
            }
        }

        private bool _showRobotSerialNumberError;

        public bool ShowRobotSerialNumberError
        {
            get => _showRobotSerialNumberError;
            set => this.RaiseAndSetIfChanged(ref _showRobotSerialNumberError, value);
        }

        /// <summary>
        /// Set as a side effect of each serial validation; true when a ten-digit run was found.
        /// </summary>
        public bool ContainsTenDigits { get; private set; }

        private bool _validSerialNumber;

        public bool ValidSerialNumber
        {
            get => _validSerialNumber;
            set => this.RaiseAndSetIfChanged(ref _validSerialNumber, value);
        }

        private string _robotSsid;

        public readonly string ssidPrefix = "OBRORIA_";

        /// <summary>
        /// Unanchored, so it passes when twelve hex characters appear anywhere in the corrected
        /// value, e.g. "0123456789AB".
        /// </summary>
        private string ssidRegexMatch = "[A-Fa-f0-9]{12}";

        public string RobotSsid
        {
            get => _robotSsid;
            set
            {
                // The check runs on the auto-corrected form while the raw typed value is what gets
                // stored; the empty test comes first, so AutoCorrectSSIDField never receives null
                // here.
                ValidRobotSsid = !string.IsNullOrEmpty(value) && Regex.IsMatch(AutoCorrectSSIDField(value), ssidRegexMatch);
                ShowRobotSsidError = !ValidRobotSsid && startCheckingValidation;
                this.RaiseAndSetIfChanged(ref _robotSsid, value);
            }
        }

        private bool _showRobotSsidError;

        public bool ShowRobotSsidError
        {
            get => _showRobotSsidError;
            set => this.RaiseAndSetIfChanged(ref _showRobotSsidError, value);
        }

        private bool _validRobotSsid;

        public bool ValidRobotSsid
        {
            get => _validRobotSsid;
            set => this.RaiseAndSetIfChanged(ref _validRobotSsid, value);
        }

        private string _robotWifiPassword;

        public string RobotWifiPassword
        {
            get => _robotWifiPassword;
            set
            {
                ValidRobotWifiPassword = !string.IsNullOrEmpty(value);
                ShowRobotWifiPasswordError = !ValidRobotWifiPassword && startCheckingValidation;
                this.RaiseAndSetIfChanged(ref _robotWifiPassword, value);
            }
        }

        private bool _showRobotWifiPasswordError;

        public bool ShowRobotWifiPasswordError
        {
            get => _showRobotWifiPasswordError;
            set => this.RaiseAndSetIfChanged(ref _showRobotWifiPasswordError, value);
        }

        private bool _validRobotWifiPassword;

        public bool ValidRobotWifiPassword
        {
            get => _validRobotWifiPassword;
            set => this.RaiseAndSetIfChanged(ref _validRobotWifiPassword, value);
        }

        private ModelType _currentModelType;

        public ModelType CurrentModelType
        {
            get => _currentModelType;
            set => this.RaiseAndSetIfChanged(ref _currentModelType, value);
        }

        /// <summary>
        /// Shown when the model number is not a known product. Option 0 is the contact-us button
        /// and dispatches ContactConsumerCare; any other result just closes the modal.
        /// </summary>
        public async Task ShowErrorModal()
        {
            var actionToken = await _modalPresenter.PresentMultiOptionModal(
                new ModalOptions
                {
                    ModalKey = "QRManualEntryErrorInvalidModelNumberModal",
                    TitleToken = "qa_manual_entry_invalid_model_number",
                    BodyToken = "qr_manual_entry_error_invalid_model_number",
                    OptionsTokens = new[] { "support_contact_us_button" },
                    ModalIcon = "icon_warning_critical"
                });

            switch (actionToken)
            {
                case 0:
                    _store.Dispatch(new ContactConsumerCare());
                    break;
                default:
                    break;
            }
        }

        private PairingType _pairingType;

        public QRCodeManualEntryViewModel(IAppStore store, IAnalyticsService analyticsService, IModalPresenter modalPresenter, IDurableWizardService durableWizardService, IProductService productService)
        {
            _store = store;
            _analyticsService = analyticsService;
            _modalPresenter = modalPresenter;
            _durableWizardService = durableWizardService;
            _productService = productService;

            LoadingSpinnerIsVisibleObservable = _store.Observe(Projections.LoadingSpinnerVisible);
            // Do runs only while something subscribes to this observable, so the help-screen
            // command sends whatever model type was last seen through a subscription.
            CurrentModelTypeObservable = _store.Observe(Projections.CurrentModelType).Do(model => CurrentModelType = model);

            ShowFindProductDetailsHelpScreen = ReactiveCommand.Create(() =>
                _store.Dispatch(new ShowFindProductDetailsPage(CurrentModelType, true))
           );

            // Runs on every activation, rebuilding the option list from the product type the
            // wizard currently has selected.
            this.WhenActivated((System.Reactive.Disposables.CompositeDisposable disposable) =>
            {
                var skuInfo = _productService.GetProductType(_durableWizardService.SelectedModelType);
                ModelNumberOptions = skuInfo.SubSkus.Select(p => p.ModelNumber).ToList();
            });

            NextSelectedCommand = ReactiveCommand.Create(() =>
            {
                // Every path must end the spinner. The invalid-input path and an unknown model
                // number dispatch LoadingComplete; on success the route that opens the pairing
                // carousel ends it.
                _store.Dispatch(new Redux.Actions.Loading.LoadingStarted());

                // Once this is set, the four lines below and every later setter call show errors
                // for invalid fields; each Show flag here becomes the inverse of its Valid flag.
                startCheckingValidation = true;
                ShowRobotModelNumberError = !ValidRobotModelNumber && startCheckingValidation;
                ShowRobotSerialNumberError = !ValidSerialNumber && startCheckingValidation;
                ShowRobotSsidError = !ValidRobotSsid && startCheckingValidation;
                ShowRobotWifiPasswordError = !ValidRobotWifiPassword && startCheckingValidation;

                // Only the fully valid path goes on to the product lookup; the other path records
                // which error flags were set.
                if (ValidRobotModelNumber && ValidSerialNumber && ValidRobotSsid && ValidRobotWifiPassword)
                {
                    ValidateModelNumber(SelectedModelNumber);
                }
                else
                {
                    _store.Dispatch(new Redux.Actions.Loading.LoadingComplete());
                    _analyticsService.TrackEvent(AnalyticsConstants.Pairing.QRCodeManualEntryPage, AnalyticsConstants.Pairing.QRCodeManualEntryNextSelected, "Error Categories", $"ShowRobotModelNumberError:{ShowRobotModelNumberError}, ShowRobotSerialNumberError:{ShowRobotSerialNumberError}, ShowRobotSsidError:{ShowRobotSsidError}, ShowRobotWifiPasswordError:{ShowRobotWifiPasswordError}");
                }

                // Recorded on both paths, after the wizard start or the error event.
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.QRCodeManualEntryPage, AnalyticsConstants.Pairing.QRCodeManualEntryNextSelected);
            });
        }

        /// <summary>
        /// The pattern takes ten digits not followed by another digit, so from a longer run it
        /// takes the last ten: "12345678901" yields "2345678901", and "SN-0123456789-X" yields
        /// "0123456789". On no match Value is empty and the method returns false.
        /// </summary>
        private bool SanitizeAndValidateSerialNumber()
        {
            var pattern = @"(\d{10})(?!\d)";
            Match match = Regex.Match(RobotSerialNumber, pattern);
            ContainsTenDigits = match.Success;
            _realRobotSerial = match.Value;
            return ContainsTenDigits;
        }

        /// <summary>
        /// An unknown model number throws InvalidModelNumberException; that case ends the spinner,
        /// shows ShowErrorModal and sends nothing to the wizard.
        /// </summary>
        private void ValidateModelNumber(string modelNumber)
        {
            ProductType productType;

            try
            {
                productType = _productService.GetProductType(modelNumber);
            }
            catch (InvalidModelNumberException)
            {
                _store.Dispatch(new Redux.Actions.Loading.LoadingComplete());
                ShowErrorModal();
                return;
            }

            // Example: a typed SSID "a1b2c3d4e5fo" becomes "OBRORIA_A1B2C3D4E5F0".
            var durableInfo = new DurableWifiConnectionInfo($"{ssidPrefix}{AutoCorrectSSIDField(RobotSsid)}", RobotWifiPassword, _realRobotSerial, SelectedModelNumber, productType);
            StructuredLogger.Debug($"QR Manual Entry Details: SKU:{durableInfo.ModelNumber}, SNO:{_realRobotSerial}, SSID:{durableInfo.Ssid}");
            // The wizard is started with the pairing type it already holds; this view model does
            // not choose one.
            _durableWizardService.Start(_durableWizardService.PairingType, durableInfo);
        }

        private string AutoCorrectSSIDField(string oldValue)
        {
            return oldValue.ToUpper().Trim().Replace("I", "1").Replace("O", "0").Replace("Q", "0").Replace("L", "1");
        }
    }
}
