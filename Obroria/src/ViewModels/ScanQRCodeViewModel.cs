/*
 * Handles the QR scan page for pairing: a scanned code is parsed into SSID, password, serial and
 * model number, the model number is resolved to a product type, and the result starts the durable
 * Wi-Fi wizard. A parse failure and an unknown model number both show the same invalid-code modal.
 * From that modal the user either reaches contact-us or the view is told to resume scanning
 * through ReEnableScanner. The close and manual-entry commands start the spinner before
 * dispatching their store actions. Camera permission is checked once, at construction, and the
 * view reports camera start-up failure through CameraInitFailed.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Models;
using Obroria.Redux;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.ScanQRCodePage;
using Obroria.RobotCore;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Pairing;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Modals;
using Obroria.Utils;
using ReactiveUI;
using StructuredLogging;

namespace Obroria.ViewModels
{
    public class ScanQRCodeViewModel : ReactiveObject
    {
        private readonly IAppStore _store;

        private readonly IAnalyticsService _analyticsService;

        private readonly IPermissionService _permissionService;

        private readonly IModalPresenter _modalPresenter;

        private readonly IDurableWizardService _durableWizardService;

        private readonly IProductService _productService;

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; set; }

        public ReactiveCommand<Unit, Unit> ContinueToManualEntryCommand;

        public ReactiveCommand<Unit, Unit> CloseModalCommand;

        public ReactiveCommand<Unit, Unit> ContactUsCommand;

        private bool _showCameraError;

        public event EventHandler ReEnableScanner;

        public bool ShowCameraError
        {
            get => _showCameraError;
            set => this.RaiseAndSetIfChanged(ref _showCameraError, value);
        }

        public ScanQRCodeViewModel(IAppStore store, IAnalyticsService analyticsService, IPermissionService permissionService, IDurableWizardService durableWizardService, IModalPresenter modalPresenter, IProductService productService)
        {
            _store = store;
            _analyticsService = analyticsService;
            _permissionService = permissionService;
            _modalPresenter = modalPresenter;
            _durableWizardService = durableWizardService;
            _productService = productService;

            LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            // Checked only at construction: without camera permission the spinner is started and
            // the permission modal is requested through the store.
            if (!_permissionService.HasCameraPermission())
            {
                _store.Dispatch(new Redux.Actions.Loading.LoadingStarted());
                _store.Dispatch(new CameraPermissionModal());
            }

            CloseModalCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new Redux.Actions.Loading.LoadingStarted());
                store.Dispatch(new CloseModalSelected());
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.ScanQRCodePage, AnalyticsConstants.Pairing.ScanQRModalClosed);
            });

            ContinueToManualEntryCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new Redux.Actions.Loading.LoadingStarted());
                store.Dispatch(new ContinueToManualEntryCommand());
            });

            ContactUsCommand = ReactiveCommand.Create(() => ContactUs());
        }

        private void ContactUs()
        {
            _analyticsService.TrackEvent(AnalyticsConstants.Pairing.ScanQRCodePage, AnalyticsConstants.Pairing.QRCodeInvalidContactUsSelected);
            _store.Dispatch(new ContactConsumerCare());
        }

        /// <summary>
        /// Both failure paths await the modal and return, so the wizard is started and
        /// QRCodeScanned tracked only when parsing and the product lookup both succeed.
        /// </summary>
        public async Task HandleBarcodeScan(BarcodeScanResult scanResult)
        {
            StructuredLogger.Debug($"QR code: {scanResult.Value}");
            QRParserUtility.QRParseResult scanData;

            try
            {
                scanData = QRParserUtility.ParseQRUrl(scanResult.Value);
            }
            catch (InvalidQRCodeException)
            {
                await InvalidQRCode(scanResult);
                return;
            }

            ProductType productType;
            try
            {
                productType = _productService.GetProductType(scanData.ModelNumber);
            }
            catch (InvalidModelNumberException)
            {
                await InvalidQRCode(scanResult);
                return;
            }

            // The parsed values are passed as they are, whereas manual entry prefixes and corrects
            // the SSID and extracts the serial.
            var durableInfo = new DurableWifiConnectionInfo(scanData.Ssid, scanData.Password, scanData.SerialNumber, scanData.ModelNumber, productType);
            _durableWizardService.Start(_durableWizardService.PairingType, durableInfo);

            _analyticsService.TrackEvent(AnalyticsConstants.Pairing.ScanQRCodePage, AnalyticsConstants.Pairing.QRCodeScanned);
        }

        private async Task InvalidQRCode(BarcodeScanResult scanResult)
        {
            StructuredLogger.Error($"Error parsing result: {scanResult.Value}");
            var options = new ModalOptions
            {
                ModalKey = "QRScanErrorInvalidDamagedCodeModal",
                TitleToken = "qr_scan_error_invalid_or_damaged_code_title",
                BodyToken = "qr_scan_error_invalid_or_damaged_code",
                OptionsTokens = new[] { "support_contact_us_button" },
                ModalIcon = "icon_warning_critical",
                ShowXToClose = true,
                BackButtonDisabled = true
            };

            var actionToken = await _modalPresenter.PresentMultiOptionModal(options);
            // Option 0 is the contact-us button; any other result raises ReEnableScanner so the
            // view can scan again.
            if (actionToken == 0)
            {
                ContactUs();
            }
            else
            {
                ReEnableScanner?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called by the view when the camera cannot start; it records the event and sets
        /// ShowCameraError so the view can show its error state.
        /// </summary>
        public void CameraInitFailed()
        {
            _analyticsService.TrackEvent(AnalyticsConstants.Pairing.ScanQRCodePage, AnalyticsConstants.Pairing.CameraInitFailed);
            ShowCameraError = true;
        }
    }
}
