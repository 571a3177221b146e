/*
 * Runs a paging pairing wizard. The constructor builds the ordered screen list by matching the
 * wizard service's page keys to the injected views. It then follows the store's provisioning
 * position to set progress, back-button visibility and page-view analytics, and exits pairing when
 * the position runs past either end. UpdatePosition is what actually switches CurrentScreen,
 * calling UpdateAppearingState for the outgoing and incoming screens; that call starts the Wi-Fi
 * connection, the location permission request or finalizing analytics, depending on the screen
 * type. GoBack turns the current screen into a store navigation action.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using Obroria.VeldeNex;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.Pairing;
using Obroria.Redux.Actions.PairingWizard;
using ReactiveUI;
using StructuredLogging;
using Obroria.Utils;
using Xamarin.Forms;
using System.Collections.Generic;
using Plugin.Settings.Abstractions;
using Obroria.Ui.Pairing;
using FirmwareUi;
using Obroria.RobotCore;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Pairing;
using Obroria.Essentials.Permissions.Location;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Pairing.Wifi;
using Obroria.RobotCore.Content;
using Obroria.Ui.Modals;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;

namespace Obroria.Ui.Provisioning
{
    using Status = Obroria.RobotCore.Pairing.Status;

    public class PairingCarouselPageViewModel : ReactiveObject
    {
        readonly IDurableWifiConnectionService _durableWifiConnectionService;
        readonly IDurableWizardService _durableWizardService;
        readonly IAppStore _store;
        readonly IAnalyticsService _analyticsService;
        readonly IModalPresenter _modalPresenter;

        public ReactiveCommand<Unit,Unit> BackCommand;
        public ReactiveCommand<int,Unit> PositionUpdateCommand;

        private int _position = 0;
        private double _progress;
        private IDurableWizardView[] _screens;
        private IDurableWizardView _currentScreen;
        private bool _viewHasBackButton = true;
        private readonly IStringNameForModelType _stringNameForModelType;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly ILocationPermissionService _locationPermissionService;
        /// <summary>
        /// Null until the first connection attempt. Each attempt's result replaces it and is handed
        /// back to the service on the next attempt.
        /// </summary>
        private DurableWifiConnectionResult _connectionResult;

        public IObservable<int> PositionObservable { get; }
        public IObservable<bool> LoadingSpinnerVisibleObservable { get; }
        public double Progress {
            get => _progress;
            set => this.RaiseAndSetIfChanged(ref _progress, value);
        }
        public int Position {
            get => _position;
            set
            {
                this.RaiseAndSetIfChanged(ref _position, value);
            }
        }
        public IDurableWizardView[] Screens {
            get => _screens;
            set => this.RaiseAndSetIfChanged(ref _screens, value);
        }

        public IDurableWizardView CurrentScreen {
            get => _currentScreen;
            set => this.RaiseAndSetIfChanged(ref _currentScreen, value);
        }

        public bool ViewHasBackButton
        {
            get => _viewHasBackButton;
            set => this.RaiseAndSetIfChanged(ref _viewHasBackButton, value);
        }
        
        public string[] ScreenNames { get; set; }

        public PairingCarouselPageViewModel(
            IAppStore store,
            IAnalyticsService analyticsService,
            IDurableWifiConnectionService durableWifiConnectionService,
            IXamarinFormsDevice xamarinFormsDevice,
            IDurableWizardService durableWizardService,
            IModalPresenter modalPresenter,
            IStringNameForModelType stringNameForModelType,
            TurnOnRobotWifiInstructionView turnOnWifiView,
            WifiPermissionView wifiPermissionView,
            ConnectionSuccessfulView connectionSuccessfulView,
            ConnectingToRobotLoadingView connectingToRobotLoadingView,
            WifiSelectNetworkView wifiSelectNetworkView,
            FinalizingSetupView finalizingSetupView,
            FinalizingCompleteView finalizingCompleteView,
            NameRobotView nameRobotView,
            FirmwareUpdateSuccessView firmwareUpdateSuccessView,
            WiFiChangedSuccessView changeWifiSuccessView,
            ILocationPermissionService locationPermissionService)
        {
            _durableWifiConnectionService = durableWifiConnectionService;
            _durableWizardService = durableWizardService;
            _store = store;
            _analyticsService = analyticsService;
            _modalPresenter = modalPresenter;
            _stringNameForModelType = stringNameForModelType;
            _xamarinFormsDevice = xamarinFormsDevice;
            _locationPermissionService = locationPermissionService;
            _connectionResult = null;

            var pairingType = durableWizardService.PairingType;
            var modelType = durableWizardService.DurableInfo.ProductType.ModelType;
            var baseModelNumber = durableWizardService.DurableInfo.ProductType.BaseModelNumber;

            // Back presses go through GoBack, which only dispatches store actions; the screen
            // itself changes later, when the position reaches UpdatePosition.
            BackCommand = ReactiveCommand.Create(GoBack);

            var potentialViews = new List<IDurableWizardView>
            {
                turnOnWifiView,
                wifiPermissionView,
                connectionSuccessfulView,
                connectingToRobotLoadingView,
                wifiSelectNetworkView,
                finalizingSetupView,
                finalizingCompleteView,
                nameRobotView,
                firmwareUpdateSuccessView,
                changeWifiSuccessView
            };

            // Pages come from the wizard service for this pairing type and base model number, in
            // the order they will be shown.
            var screens = durableWizardService.GetWizardPages(pairingType, baseModelNumber);

            // Find takes the first injected view whose PageKey equals the page's key. A page with
            // no matching view maps to null and the Where drops it, so Screens can be shorter than
            // the wizard's page list, and every position index refers to this filtered array.
            Screens = screens.Select((WizardPage wizardPage) => {
                var view = potentialViews.Find((IDurableWizardView potentialView) => potentialView.PageKey.Equals(wizardPage.PageKey));
                if (view is null){
                    StructuredLogger.Warn($"Did not find IDurableWizardView match for wizard page: {wizardPage.PageKey}. Removing page...");
                }
                
                return view;
            }).Where(view => view != null).ToArray();

            // Kept parallel to Screens, so the same index gives the key sent to page-view
            // analytics.
            ScreenNames = Screens.Select(screen => screen.PageKey)
                                 .ToArray();

            // The Do callback runs once per subscription for each emitted position, so these side
            // effects happen only while the view subscribes.
            PositionObservable = _store.Observe(Redux.Projections.ProvisioningPosition)
                                    .Do(position => {

                                        if(Screens is null) return;

                                        // Compared with the Position property, which changes only
                                        // in UpdatePosition, so direction is judged against the
                                        // screen last shown rather than the last value emitted.
                                        var forward = position > Position;
                                        var back = position < Position;

                                        // Parsed as (back and below zero) or (forward and past the
                                        // end). With 5 screens and Position 4, an emitted 5 is
                                        // forward and at least Length, so ExitPairing is
                                        // dispatched on the main thread and progress and analytics
                                        // are left untouched.
                                        if(back && position < 0 || (forward && position >= Screens.Length))
                                        {
                                            _xamarinFormsDevice.BeginInvokeOnMainThread(() => _store.Dispatch(new ExitPairing()));
                                            return;
                                        }

                                        // Only the finalizing screen hides the back button,
                                        // matching GoBack, which ignores presses on that screen.
                                        if(position < Screens.Length && Screens[position] is FinalizingSetupView) {
                                            ViewHasBackButton = false;
                                        } else {
                                            ViewHasBackButton = true;
                                        }

                                        // Position is zero-based, so one is added before dividing.
                                        // Example: with 4 screens, position 0 gives 0.25 and
                                        // position 3 gives 1.0.
                                        Progress = (position+1d)/Screens.Length;
                                        
                                        // analytics
                                        if(position>=0 && position<ScreenNames?.Length)             
                                            _analyticsService.TrackPageView(ScreenNames[position]);

                                    });

            // Passed straight through from the store; this class adds no logic to spinner
            // visibility.
            LoadingSpinnerVisibleObservable = _store.Observe(Redux.Projections.LoadingSpinnerVisible);
        }

        /// <summary>
        /// Shows a modal only for statuses that have text for it. The user's choice is turned into
        /// a store action here rather than returned to the caller.
        /// </summary>
        private async Task PresentErrorModal(Status status, ModelType modelType)
        {
            string titleToken = null;
            string bodyToken = null;

            switch (status)
            {
                // Only NotWhitelisted has title and body tokens. Other statuses have no text for
                // this modal, so none is shown.
                case Status.NotWhitelisted:
                    titleToken = _stringNameForModelType.GetTokenForModelType(
                        StringNameForModelType.StringName.RobotNotWhiteListedTitle,
                        modelType);
                    bodyToken = _stringNameForModelType.GetTokenForModelType(
                        StringNameForModelType.StringName.RobotNotWhiteListedMessage,
                        modelType);
                    break;
                default:
                    return;
            }

            // The awaited value is the index of the chosen option. Index 0 is the only listed
            // option, the contact-us button.
            var actionToken = await _modalPresenter.PresentMultiOptionModal(new ModalOptions
            {
                ModalKey = "RobotNotWhiteListedModal",
                TitleToken = titleToken,
                BodyToken = bodyToken,
                OptionsTokens = new[] { "support_contact_us_button" },
                ModalIcon = "icon_warning_critical",
                ShowXToClose = true
            });

            // Any value other than 0 dispatches CloseWhitelistErrorModal instead of going to the
            // contact page.
            if (actionToken == 0)
            {
                _store.Dispatch(new NavigateToContactUsPage());
            }
            else
            {
                _store.Dispatch(new CloseWhitelistErrorModal());
            }
        }

        /// <summary>
        /// UpdatePosition calls this with false for the screen being left and true for the screen
        /// being shown. The connection and network branches act only when isAppearing is true. The
        /// finalizing branch does not check the flag, so its event is recorded both when that
        /// screen is left and when it is shown.
        /// </summary>
        public async Task UpdateAppearingState(bool isAppearing)
        {
            var isShowingModal = false;

            try
            {
                // If reading the popup stack throws, the error is reported and isShowingModal
                // stays false, so the screen is treated as having no popup on top.
                isShowingModal = PopupNavigation.Instance.PopupStack.Any();
            }
            catch (Exception e)
            {
                _analyticsService.TrackError(new PairingException(innerExceptionStack: e.StackTrace),
                        new Dictionary<string, string>
                        {
                            {AnalyticsConstants.Pairing.CarouselPageName, AnalyticsConstants.Pairing.PairingModalError}
                        });
            }

            switch (CurrentScreen)
            {
                case ConnectingToRobotLoadingView _:
                    // A connection starts only when this screen is appearing, no attempt is
                    // already running and no popup covers the page, which keeps a second appearing
                    // call from starting a parallel attempt.
                    if (isAppearing && !_durableWifiConnectionService.IsConnectionInProgress() && !isShowingModal)
                    {
                        var durableInfo = _durableWizardService.DurableInfo;
                        var pairingType = _durableWizardService.PairingType;

                        _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnectionPage,
                            AnalyticsConstants.Pairing.PairingStarted);

                        // The previous result is given back to the service, so a retry can take
                        // the earlier outcome into account.
                        _connectionResult =
                            await _durableWifiConnectionService.ConnectToDurablesWifi(durableInfo, pairingType,_connectionResult);
                        // A success or a user cancel shows no modal, nor does a failure the
                        // service has already handled (its alert is shown). Every other status
                        // goes to PresentErrorModal, which has a modal only for NotWhitelisted.
                        if (_connectionResult.status != Status.Success &&
                            _connectionResult.status != Status.Cancelled &&
                            _connectionResult.status != Status.ErrorHandled)
                        {
                            await PresentErrorModal(_connectionResult.status, durableInfo.ProductType.ModelType);
                        }
                    }

                    break;

                case WifiSelectNetworkView networkChangeView:
                    if (isAppearing && !isShowingModal)
                    {
                        // The permission check, the closing of any navigation modal and the
                        // network view model's OnAppearing run in that order on the main thread,
                        // and this method waits for all three to finish.
                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            // check and request permission
                            var status = await _locationPermissionService.CheckAndRequestLocationWhenInUseStatus();

                            // close permission modal if shown
                            if(App.Navigator.Navigation.ModalStack.Any())
                                await App.Navigator.Navigation.PopModalAsync();

                            await networkChangeView.ViewModel?.OnAppearing();
                        });
                    }

                    break;

                case FinalizingSetupView _:
                    _analyticsService.TrackEvent(AnalyticsConstants.Pairing.FinalizingPage,
                        AnalyticsConstants.Pairing.FinalizingPageLaunched, "started finalizing");
                    break;
            }
        }

        public async Task UpdatePosition(int position)
        {
            // Bounds and change checks apply only once a screen is shown. While CurrentScreen is
            // null the check is skipped, so the first call with 0 shows screen 0 even though
            // Position already starts at 0. Later, a call with the current position or one outside
            // 0..Length-1 does nothing.
            if ((Screens != null && Screens.Any() && position < Screens.Length && position >= 0 && position != Position) || CurrentScreen == null)
            {
                // The old screen gets its disappearing call before Position and CurrentScreen
                // change, so UpdateAppearingState still sees the outgoing screen.
                await UpdateAppearingState(false);

                Position = position;
                CurrentScreen = Screens[position];

                await UpdateAppearingState(true);
            }
        }

        /// <summary>
        /// The result depends on the current screen type, and for two screens also on whether the
        /// model is SpotClean. Most screens simply dispatch Previous.
        /// </summary>
        public void GoBack()
        {
            var modelType = _durableWizardService.DurableInfo.ProductType.ModelType;
            switch (CurrentScreen)
            {
                // Navigation when wifi connection failed (but are in recoverable state)
                case ConnectingToRobotLoadingView _:
                    StructuredLogger.Debug("Stopping wifi connection");
                    // The running connection is cancelled before moving back, so no attempt
                    // continues for a screen that is no longer shown.
                    _durableWifiConnectionService.CancelConnection();

                    _store.Dispatch(new Previous());
                    break;
                case ConnectionSuccessfulView _:
                    // SpotClean returns to index 0. Other models get -1; if the store passes -1
                    // through as the position, the position handler treats it as moving back past
                    // the first screen and dispatches ExitPairing.
                    _store.Dispatch(modelType == ModelType.SpotClean
                        ? new SetPosition(0)
                        : new SetPosition(-1));
                    break;
                case FinalizingSetupView _:
                    // Navigation when on the Finalizing Screen locks back press
                    break;
                case FinalizingCompleteView _:
                    // These are fixed indexes into the filtered Screens array, so they rely on the
                    // order and filtering of pages built in the constructor.
                    _store.Dispatch(modelType == ModelType.SpotClean
                        ? new SetPosition(3)
                        : new SetPosition(2));
                    break;
                default:
                    _store.Dispatch(new Previous());
                    break;
            }
        }
    }
}
