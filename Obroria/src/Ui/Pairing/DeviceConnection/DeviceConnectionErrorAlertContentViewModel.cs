/*
 * Drives the content of the device-connection error alert. Setting ErrorReason, usually through
 * Initialize, flows through ErrorAlertObservable. That observable looks up the icon, title, body
 * and up to four reason lines from the string provider, using key pieces from ToTokenPiece. Each
 * reason text setter also toggles its matching visibility flag, so the view can hide empty rows.
 * The three commands share one pattern: cancel the current Wi-Fi connection through the shared
 * connection service, close the alert through the store, reconnect or navigate, then log an
 * analytics event.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Controls;
using Obroria.Redux;
using ReactiveUI;
using Xamarin.Forms;
using Obroria.RobotCore.Wizard;
using Obroria.RobotCore.Pairing;
using Obroria.Ui.Extensions;
using Obroria.RobotCore;
using Obroria.Redux.Actions;
using Obroria.Internationalization;

namespace Obroria.Ui.Pairing.DeviceConnection
{
    public class DeviceConnectionErrorAlertContentViewModel : ReactiveObject
    {
        private readonly IDurableWifiConnectionService _durableWifiConnectionService;
        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;

        /// <summary>
        /// Re-emits the store's LoadingSpinnerVisible projection; this view model keeps no spinner
        /// state of its own.
        /// </summary>
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }

        private ImageSource _alertIcon;
        public ImageSource AlertIcon
        {
            get => _alertIcon;
            set => this.RaiseAndSetIfChanged(ref _alertIcon, value);
        }

        private string _alertTitle;
        public string AlertTitle
        {
            get => _alertTitle;
            set => this.RaiseAndSetIfChanged(ref _alertTitle, value);
        }

        private string _alertDescription;
        public string AlertDescription
        {
            get => _alertDescription;
            set => this.RaiseAndSetIfChanged(ref _alertDescription, value);
        }

        /// <summary>
        /// Emits one Unit per ErrorReason value. The alert properties are filled in as a side
        /// effect inside the Select, so they only update while something is subscribed, and the
        /// lookups run once per subscriber.
        /// </summary>
        public IObservable<Unit> ErrorAlertObservable { get; }

        public ReactiveCommand<Unit, Unit> TryAgainCommand;
        public ReactiveCommand<Unit, Unit> ScanQRCodeCommand;
        public ReactiveCommand<Unit, Unit> EnterManuallyCommand;

        /// <summary>
        /// Changing this value is what triggers the text refresh; RaiseAndSetIfChanged means
        /// assigning the same reason again raises nothing and so does not re-read any strings.
        /// </summary>
        private DeviceConnectionErrorReason _errorReason;
        public DeviceConnectionErrorReason ErrorReason
        {
            get => _errorReason;
            set => this.RaiseAndSetIfChanged(ref _errorReason, value);
        }

        #region handle reasons

        /// <summary>
        /// Each of the four reason rows pairs a text with a visibility flag, and the flag is
        /// written by that row's text setter.
        /// </summary>
        public bool _reasonOneVisible;
        public bool ReasonOneVisible
        {
            get => _reasonOneVisible;
            set => this.RaiseAndSetIfChanged(ref _reasonOneVisible, value);
        }
        public string _reasonOneText;
        public string ReasonOneText
        {
            get => _reasonOneText;
            set
            {
                this.RaiseAndSetIfChanged(ref _reasonOneText, value);
                // Runs on every assignment, even when RaiseAndSetIfChanged saw no change, so the
                // flag always matches the current text: null or "" hides the row and any other
                // string shows it.
                ReasonOneVisible = !string.IsNullOrEmpty(value);
            }
        }

        public bool _reasonTwoVisible;
        public bool ReasonTwoVisible
        {
            get => _reasonTwoVisible;
            set => this.RaiseAndSetIfChanged(ref _reasonTwoVisible, value);
        }
        public string _reasonTwoText;
        public string ReasonTwoText
        {
            get => _reasonTwoText;
            set
            {
                this.RaiseAndSetIfChanged(ref _reasonTwoText, value);
                ReasonTwoVisible = !string.IsNullOrEmpty(value);
            }
        }

        public bool _reasonThreeVisible;
        public bool ReasonThreeVisible
        {
            get => _reasonThreeVisible;
            set => this.RaiseAndSetIfChanged(ref _reasonThreeVisible, value);
        }
        public string _reasonThreeText;
        public string ReasonThreeText
        {
            get => _reasonThreeText;
            set
            {
                this.RaiseAndSetIfChanged(ref _reasonThreeText, value);
                ReasonThreeVisible = !string.IsNullOrEmpty(value);
            }
        }

        public bool _reasonFourVisible;
        public bool ReasonFourVisible
        {
            get => _reasonFourVisible;
            set => this.RaiseAndSetIfChanged(ref _reasonFourVisible, value);
        }
        public string _reasonFourText;
        public string ReasonFourText
        {
            get => _reasonFourText;
            set
            {
                this.RaiseAndSetIfChanged(ref _reasonFourText, value);
                ReasonFourVisible = !string.IsNullOrEmpty(value);
            }
        }

        #endregion

        public DeviceConnectionErrorAlertContentViewModel(
            IAppStore store,
            IAnalyticsService analyticsService,
            IStringProvider stringProvider,
            IDurableWifiConnectionService durableWifiConnectionService,
            IDurableWizardService durableWizardService)
        {
            _durableWifiConnectionService = durableWifiConnectionService;
            _store = store;
            _analyticsService = analyticsService;

            LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            // WhenAnyValue emits the current ErrorReason on subscription as well as on later
            // changes. A subscriber therefore gets texts right away, for the enum's default value
            // if Initialize has not run yet.
            ErrorAlertObservable = this.WhenAnyValue(vm => vm.ErrorReason).Select(reason =>
            {
                AlertIcon = ImageSource.FromFile("icon_warning");
                // Keys are prefix, then token piece, then suffix. For GetTokenFailed the title key
                // is "device_connection_error_get_token_title". An unmapped reason gives an empty
                // piece, producing "device_connection_error_title".
                AlertTitle = stringProvider.GetStringOrEmpty($"device_connection_error_{reason.ToTokenPiece()}title");
                AlertDescription = stringProvider.GetStringOrEmpty($"device_connection_error_{reason.ToTokenPiece()}body");
                // Four fixed reason slots; a row is shown only when its lookup returns a non-empty
                // string, so a reason can use fewer than four.
                ReasonOneText = stringProvider.GetStringOrEmpty($"device_connection_error_{reason.ToTokenPiece()}reason1");
                ReasonTwoText = stringProvider.GetStringOrEmpty($"device_connection_error_{reason.ToTokenPiece()}reason2");
                ReasonThreeText = stringProvider.GetStringOrEmpty($"device_connection_error_{reason.ToTokenPiece()}reason3");
                ReasonFourText = stringProvider.GetStringOrEmpty($"device_connection_error_{reason.ToTokenPiece()}reason4");
                return Unit.Default;
            });

            // Cancels the running connection before starting a new one. DurableInfo and
            // PairingType are read when the command executes, not at construction, so the retry
            // uses the wizard's current values.
            TryAgainCommand = ReactiveCommand.Create(() =>
            {
                _durableWifiConnectionService.CancelConnection();
                _store.Dispatch(new Redux.Actions.ErrorAlerts.CloseErrorAlert(false));

                var info = durableWizardService.DurableInfo;
                var pairingType = durableWizardService.PairingType;

                _durableWifiConnectionService.ConnectToDurablesWifi(info, pairingType);
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionErrorAlertView, AnalyticsConstants.Pairing.DeviceConnectionErrorAlertTryAgain);
            });

            ScanQRCodeCommand = ReactiveCommand.Create(() =>
            {
                _durableWifiConnectionService.CancelConnection();
                _store.Dispatch(new Redux.Actions.ErrorAlerts.CloseErrorAlert(false));
                // Same cancel-and-close prefix as TryAgainCommand, but it navigates to the QR code
                // scanning page instead of reconnecting; EnterManuallyCommand differs only in
                // target page and analytics label.
                _store.Dispatch(new Redux.Actions.DeviceConnectionErrorAlert.NavigateToQRCodeScanningPage());
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionErrorAlertView, AnalyticsConstants.Pairing.DeviceConnectionErrorAlertScanQRCode);
            });

            EnterManuallyCommand = ReactiveCommand.Create(() =>
            {
                _durableWifiConnectionService.CancelConnection();
                _store.Dispatch(new Redux.Actions.ErrorAlerts.CloseErrorAlert(false));
                _store.Dispatch(new Redux.Actions.DeviceConnectionErrorAlert.NavigateToEnterQRCodeManuallyPage());
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionErrorAlertView, AnalyticsConstants.Pairing.DeviceConnectionErrorAlertEnterManually);
            });
        }

        /// <summary>
        /// Only sets ErrorReason, which refreshes the alert text through ErrorAlertObservable for
        /// any active subscriber.
        /// </summary>
        public void Initialize(DeviceConnectionErrorReason reason, DurableWifiConnectionInfo info = null)
        {
            ErrorReason = reason;
        }
    }
}
