/*
 * View model for the popup shown when pairing finalization fails. The error reason set through
 * Initialize drives the alert's icon, localized texts and button labels, and both commands choose
 * their action from that same reason. The texts are filled in as a side effect of
 * ErrorAlertObservable, so none are set until something subscribes to it. Every path ends either
 * in store dispatches or in HandleBack, which closes the popup and rewinds the pairing wizard.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.FinalizePairing;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Pairing;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Pairing.DeviceConnection;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.Pairing.Finalizing.Alerts {
    public class FinalizingErrorAlertContentViewModel : ReactiveObject {
        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly IConnectivityService _connectivityService;
        private readonly IStringNameForModelType _stringNameForModelType;

        private readonly IDurableWizardService _durableWizardService;

        private ImageSource _alertIcon;
        private string _alertTitle;
        private string _alertDescription;

        private string _primaryButtonText;
        private string _secondaryButtonText;
        public ReactiveCommand<Unit, Unit> TryAgainCommand;
        public ReactiveCommand<Unit, Unit> CancelCommand;

        private DeviceConnectionErrorReason _errorReason;
        public ImageSource AlertIcon {
            get => _alertIcon;
            set => this.RaiseAndSetIfChanged(ref _alertIcon, value);
        }
        public string AlertTitle {
            get => _alertTitle;
            set => this.RaiseAndSetIfChanged(ref _alertTitle, value);
        }

        public string AlertDescription {
            get => _alertDescription;
            set => this.RaiseAndSetIfChanged(ref _alertDescription, value);
        }

        public string PrimaryButtonText {
            get => _primaryButtonText;
            set => this.RaiseAndSetIfChanged(ref _primaryButtonText, value);
        }

        public string SecondaryButtonText {
            get => _secondaryButtonText;
            set => this.RaiseAndSetIfChanged(ref _secondaryButtonText, value);
        }

        /// <summary>
        /// Emits one Unit with the current value on subscription and again on each later
        /// ErrorReason change, after refreshing every alert property; the Unit itself carries no
        /// data.
        /// </summary>
        public IObservable<Unit> ErrorAlertObservable {
            get;
        }

        public DeviceConnectionErrorReason ErrorReason {
            get => _errorReason;
            set => this.RaiseAndSetIfChanged(ref _errorReason, value);
        }

        private ModelType _currentModelType;
        public ModelType CurrentModelType {
            get => _currentModelType;
            set => this.RaiseAndSetIfChanged(ref _currentModelType, value);
        }

        public FinalizingErrorAlertContentViewModel(IAppStore store, IAnalyticsService analyticsService, IStringProvider stringProvider, IConnectivityService connectivityService, IStringNameForModelType stringNameForModelType, IDurableWizardService durableWizardService) {
            _store = store;
            _analyticsService = analyticsService;
            _connectivityService = connectivityService;
            _stringNameForModelType = stringNameForModelType;
            _durableWizardService = durableWizardService;
            // RaiseAndSetIfChanged raises nothing when Initialize passes the reason already held,
            // so repeating the same reason does not rebuild the texts.
            ErrorAlertObservable = this.WhenAnyValue(vm => vm.ErrorReason).Select(reason => {
                // The model type is read from the durable wizard info at each emission, not from
                // CurrentModelType.
                var type = durableWizardService.DurableInfo.ProductType.ModelType;
                AlertIcon = ImageSource.FromFile("icon_warning");

                // Keys are built by placing the reason's token piece directly before "alert_title"
                // or "alert_body", so that piece makes up the whole middle of each key.
                AlertTitle = stringProvider.GetStringOrEmpty($"finalizing_error_{reason.ToTokenPiece()}alert_title");
                AlertDescription = stringProvider.GetStringOrEmpty($"finalizing_error_{reason.ToTokenPiece()}alert_body");


                // A cloud connection failure offers leaving instead of retrying, and its
                // product-specific body replaces the generic description set just above.
                if (reason == DeviceConnectionErrorReason.ProductFailedToConnectToCloud) {
                    PrimaryButtonText = stringProvider.GetStringOrEmpty("finalizing_exit_alert_ok");
                    SecondaryButtonText = stringProvider.GetStringOrEmpty("finalizing_exit_alert_quit");
                    AlertDescription = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.ConnectToCloudBodyError, type);
                    
                } else {
                    PrimaryButtonText = stringProvider.GetStringOrEmpty("finalizing_error_alert_tryagain");
                    SecondaryButtonText = stringProvider.GetStringOrEmpty("finalizing_error_alert_cancel");
                }
                return Unit.Default;
            });

            // The primary action follows the same split as the labels: for a cloud failure it
            // backs out through HandleBack, and for any other reason it closes the alert and
            // dispatches FinalizePairing again.
            TryAgainCommand = ReactiveCommand.CreateFromTask(async () => {
                if (ErrorReason == DeviceConnectionErrorReason.ProductFailedToConnectToCloud) {
                    await HandleBack();
                    _analyticsService.TrackEvent(AnalyticsConstants.Pairing.FinalizingPage, AnalyticsConstants.Pairing.FinalizingCancelled);
                } else {
                    _store.Dispatch(new CloseErrorAlert(true));
                    _store.Dispatch(new FinalizePairing());
                    _analyticsService.TrackEvent(AnalyticsConstants.Pairing.FinalizingPage, AnalyticsConstants.Pairing.FinalizingTryAgain);
                }
            });
            // For a cloud failure the secondary action starts a loading state and then quits
            // finalizing; otherwise it takes the same HandleBack path as the popup's back button.
            CancelCommand = ReactiveCommand.CreateFromTask(async () => {
                if (ErrorReason == DeviceConnectionErrorReason.ProductFailedToConnectToCloud) {
                    _store.Dispatch(new LoadingStarted());
                    _store.Dispatch(new QuitFinalizing());
                    _analyticsService.TrackEvent(AnalyticsConstants.Pairing.FinalizingPage, AnalyticsConstants.Pairing.FinalizingCancelled);
                } else {
                    await HandleBack();
                }
            });
        }

        /// <summary>
        /// Pops the popup and cancels finalizing, then checks whether the app is still connected to
        /// the SSID saved in the durable wizard info: if so the wizard steps back once, otherwise
        /// it returns to position 0 and the cancel is tracked.
        /// </summary>
        public async Task HandleBack() {
            await App.Navigator.PopPopupAsync(true);
            _store.Dispatch(new CancelFinalizing());
            var ssid = _durableWizardService.DurableInfo.Ssid;
            var didConnect = await _connectivityService.DidAppConnectTo(ssid, false);
            if (didConnect) {
                _store.Dispatch(new Previous());
            } else {
                _store.Dispatch(new SetPosition(0));
                _analyticsService.TrackEvent(AnalyticsConstants.Pairing.FinalizingPage, AnalyticsConstants.Pairing.FinalizingCancelled);
            }
        }

        /// <summary>
        /// Setting ErrorReason here is what makes a subscribed ErrorAlertObservable rebuild the
        /// alert; CurrentModelType is IconPet when no model type is passed.
        /// </summary>
        public void Initialize(DeviceConnectionErrorReason reason, ModelType currentModelType = ModelType.IconPet) {
            ErrorReason = reason;
            CurrentModelType = currentModelType;
        }
    }
}
