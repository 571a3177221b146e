/*
 * Lists the Wi-Fi networks a robot can see during pairing and turns the user's choice into store
 * actions. A scan first checks the link to the robot through the pairing service, then asks the
 * robot API for SSIDs, sorts them by strength and always appends an "other network" entry.
 * Choosing a network dispatches different actions depending on its security string, and some
 * security types only show a warning modal. If the connection is lost, a modal is shown,
 * finalizing is cancelled and the wizard is sent back to position 0. IsLoading merges the store's
 * spinner projection with the executing state of both commands.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.FinalizePairing;
using Obroria.Redux.Actions.HomeWifiConnection;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Pairing;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Pairing;
using Obroria.RobotCore.Wizard;
using Obroria.Ui.Modals;
using Obroria.Utils;
using StructuredLogging;
using ReactiveUI;

namespace Obroria.Ui.Provisioning
{
    public class WifiSelectNetworkViewModel : ReactiveObject
    {
        /// <summary>
        /// Starts as an empty list so bindings have a non-null list before the first scan finishes.
        /// </summary>
        private List<Ssid> _wifiNetworks = new List<Ssid>();
        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly IModalPresenter _modalPresenter;
        private readonly IConnectivityService _connectivityService;
        private readonly IObroriaRobotApiClient _robotApiClient;
        private readonly IStringProvider _stringProvider;
        private readonly IDurableWizardService _durableWizardService;
        private readonly IPairingService _pairingService;
        private string _connectToHomeWifiText;

        /// <summary>
        /// The three commands are public fields that are assigned only in the constructor.
        /// </summary>
        public ReactiveCommand<Ssid, Unit> NetworkSelectedCommand;
        public ReactiveCommand<Unit, Unit> ScanCommand;
        public ReactiveCommand<Unit, Unit> TroubleFindingNetworkCommand;

        public List<Ssid> WifiNetworks
        {
            get => _wifiNetworks;
            set => this.RaiseAndSetIfChanged(ref _wifiNetworks, value);
        }

        public string ConnectToHomeWifiText
        {
            get => _connectToHomeWifiText;
            set => this.RaiseAndSetIfChanged(ref _connectToHomeWifiText, value);
        }

        /// <summary>
        /// Merge interleaves the values of both sources, so a subscriber sees whichever source
        /// emitted most recently, not a combination of the two.
        /// </summary>
        public IObservable<bool> IsLoading { get; }

        public WifiSelectNetworkViewModel(IAppStore store,
            IAnalyticsService analyticsService,
            IStringProvider stringProvider,
            IStringNameForModelType stringNameForModelType,
            IXamarinFormsDevice xamarinFormsDevice,
            IModalPresenter modalPresenter,
            IConnectivityService connectivityService,
            IObroriaRobotApiClient robotApiClient,
            IDurableWizardService durableWizardService,
            IPairingService pairingService)
        { 
            _store = store;
            _analyticsService = analyticsService;
            _modalPresenter = modalPresenter;
            _connectivityService = connectivityService;
            _robotApiClient = robotApiClient;
            _stringProvider = stringProvider;
            _durableWizardService = durableWizardService;
            _pairingService = pairingService;

            // The model type is read once here and captured by the command closures, so later
            // modal keys and texts use this value.
            var modelType = durableWizardService.DurableInfo.ProductType.ModelType;
            ConnectToHomeWifiText = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.WifiRobotTitle, modelType);

            NetworkSelectedCommand = ReactiveCommand.CreateFromTask<Ssid>(network =>
            {
                // Only an explicit true counts; a null or false IsOtherNetwork falls through to
                // the security checks.
                if (network.IsOtherNetwork.HasValue && network.IsOtherNetwork.Value)
                {
                    _store.Dispatch(new OtherNetworkSelected());
                }
                else if (string.Equals(network.Security, "OPEN"))
                {
                    // for open networks, we don't require a password, we can simply finalize pairing
                    _store.Dispatch(new PasswordEntered(network.SsidName, string.Empty, network.Security, network.Channel));
                    // An open network is sent with an empty password, and the wizard advances
                    // first; FinalizePairing is queued on the main thread, so it is dispatched
                    // after these two actions.
                    _store.Dispatch(new Next());
                    xamarinFormsDevice.BeginInvokeOnMainThread(() => _store.Dispatch(new FinalizePairing()));
                }
                else
                {
                    // Security strings are compared exactly and with case. For WEP_PSK and UNKNOWN
                    // only a modal is shown and nothing is dispatched, so the wizard stays on this
                    // page.
                    if (string.Equals(network.Security, "WEP_PSK"))
                    {
                        var options = new ModalOptions
                        {
                            ModalKey = $"{ modelType.GetDescription() }.UnsupportedNetworkSecurityTypeError",
                            TitleToken = "unsupported_network_type_modal_title",
                            BodyToken = "unsupported_network_type_modal_body",
                            OptionsTokens = new[] { "ok_button" },
                            ModalIcon = "icon_warning_white",
                            ShowXToClose = true
                        };

                        modalPresenter.PresentMultiOptionModal(options);
                    }
                    else if (string.Equals(network.Security, "UNKNOWN"))
                    {
                        var options = new ModalOptions
                        {
                            ModalKey = $"{ modelType.GetDescription() }.UnknownNetworkSecurityTypeError",
                            TitleToken = "unknown_network_type_modal_title",
                            BodyToken = "unknown_network_type_modal_body",
                            OptionsTokens = new[] { "ok_button" },
                            ModalIcon = "icon_warning_white",
                            ShowXToClose = true
                        };

                        modalPresenter.PresentMultiOptionModal(options);
                    }
                    else
                    {
                        // Any other security value reaches this branch, and so does a null one,
                        // because string.Equals with null against a literal returns false.
                        StructuredLogger.Debug($"Selected network with Strength of {network.Strength}");
                        _store.Dispatch(new NetworkSelected(network));
                    }
                }

               // The event is tracked for every branch, including the other-network item and the
               // rejected security types.
               _analyticsService.TrackEvent(
                    AnalyticsConstants.Pairing.WifiSelectNetworkPage,
                    AnalyticsConstants.Pairing.WifiNetworkSelected,
                    AnalyticsConstants.Pairing.NetworkType,
                    network.Security);

                // The command's output is Unit, so this Option is discarded; the body runs
                // synchronously and the task is already complete.
                return Task.FromResult(Option<Ssid>.None);
            });

            // Builds a numbered three-item help text, with items separated by blank lines, and
            // passes the composed text itself as BodyToken.
            TroubleFindingNetworkCommand = ReactiveCommand.Create(() =>
            {
                var hiddenNetworkDirections = _stringProvider.GetString("trouble_connecting_hidden_network_help");
                var distanceDirections = _stringProvider.FormatTokenWithProductName("trouble_connecting_move_durable_closer", modelType);
                var _5ghzDirections = _stringProvider.GetString("trouble_connecting_5ghz_network_not_supported");

                var options = new ModalOptions
                {
                    ModalKey = $"{ modelType.GetDescription() }.TroubleConnectingNetworkModal",
                    TitleToken = "trouble_connecting_title",
                    BodyToken = $"1. {hiddenNetworkDirections}\n\n2. {distanceDirections}\n\n3. {_5ghzDirections}",
                    OptionsTokens = new[] { "ok_button" },
                    ModalIcon = "icon_white_other",
                    ShowXToClose = true
                };

                modalPresenter.PresentMultiOptionModal(options);
            });

            ScanCommand = ReactiveCommand.CreateFromTask(ScanForNetworks);


            // Either command's IsExecuting stream feeds the loading indicator.
            var loadingMerge = Observable.Merge(new List<IObservable<bool>>
            {
                NetworkSelectedCommand.IsExecuting,
                ScanCommand.IsExecuting
            });

            IsLoading = Observable.Merge(_store.Observe(Projections.LoadingSpinnerVisible), loadingMerge);
        }

        public async Task OnAppearing()
        {
            // Reads the command's current executing state, so reappearing during a running scan
            // does not start a second scan.
            var isExecuting = await ScanCommand.IsExecuting.FirstAsync();

            if (!isExecuting)
            {
                await ScanCommand.Execute();
            }
        }

        async Task ScanForNetworks()
        {
            // LoadingStarted and LoadingComplete bracket the scan. Because exceptions are caught
            // below, LoadingComplete is also dispatched after a failed scan.
            _store.Dispatch(new LoadingStarted());

            try
            {
                var wasConnected = await CheckConnection();
                // When the check fails, the network list is left unchanged and no rescan event is
                // tracked.
                if (wasConnected)
                {
                    await GetNetworksFromDurable();
                    _analyticsService.TrackEvent(AnalyticsConstants.Pairing.WifiSelectNetworkPage,AnalyticsConstants.Pairing.WifiSelectNetworkRescan);
                }
            }
            catch (Exception ex) {

                // Exceptions are recorded here and not rethrown, so the scan command itself
                // completes normally.
                _analyticsService.TrackError(ex, new Dictionary<string, string> { { AnalyticsConstants.Pairing.WifiSelectNetworkPage, AnalyticsConstants.Pairing.WifiSelectNetworkScanException } });
            }

            _store.Dispatch(new LoadingComplete());
        }

        public async Task<bool> CheckConnection()
        {
            // The lost-connection modal is passed as a callback, and the pairing service decides
            // whether to invoke it.
            var isConnected = await _pairingService.CheckDurableConnectionAsync(DisplayLostConnectionToDurableModal);
            return isConnected;
        }

        async Task GetNetworksFromDurable()
        {
            // The robot gets up to 10 seconds to answer. The result may be null, and the
            // null-conditional reads below handle that.
            var ssidInfo = await _robotApiClient.GetSsidInfo(TimeSpan.FromSeconds(10));
            var ssids = ssidInfo?.Ssids;
            if (ssids != null && ssids.Any())
            {
                // Strongest networks come first, for example strengths 40, 80 and 60 become 80, 60
                // and 40.
                ssids = ssids.OrderByDescending(ssid => ssid.Strength).ToList();
            }else
            {
                // A null or empty list is tracked either as a communication error or as no
                // networks found, depending on the flag.
                if(ssidInfo?.UnableToCommunicateWithRobot ?? false)
                {
                    _analyticsService.TrackEvent(AnalyticsConstants.Pairing.WifiSelectNetworkPage, AnalyticsConstants.Pairing.UnableToCommunicateWithRobotNetwork, "communication error");

                }else
                {
                    _analyticsService.TrackEvent(AnalyticsConstants.Pairing.WifiSelectNetworkPage, AnalyticsConstants.Pairing.NoNearbyNetworksFound);
                }

                var connectionInfo = _durableWizardService.DurableInfo;
                // If the phone is not on the robot's SSID, the lost-connection modal runs, which
                // also cancels finalizing and rewinds the wizard.
                if (!_connectivityService.IsConnectedToSsid(connectionInfo.Ssid))
                {
                    StructuredLogger.Warn($"We are not connected to {connectionInfo.Ssid} so we have received no networks. User needs to reconnect to durable");

                    await DisplayLostConnectionToDurableModal();
                }
                else
                {
                    string ssidToConnect = connectionInfo.Ssid;
                    // An empty or null SSID counts as not connected. In that case, or when
                    // DidAppConnectTo returns false, no modal is shown.
                    bool durableConnected = !string.IsNullOrEmpty(ssidToConnect) 
                        ? await _connectivityService.DidAppConnectTo(ssidToConnect)
                        : false;

                    if (durableConnected)
                    {
                        StructuredLogger.Warn($"We are connected to {connectionInfo.Ssid} but no networks where found in scan");

                        await DisplayNoNetworksFoundModal(connectionInfo);
                    }
                }

                // Replaces a null or empty result with an empty list so the Concat below always
                // has a source.
                ssids = new List<Ssid>();
            }

            // Always add option for Other network
            var otherNetworkItem = new Ssid { SsidName = _stringProvider.GetString("connect_to_home_wifi_other_network"), IsOtherNetwork = true };
            // The list therefore always holds at least one item, with the other-network entry
            // last; setting the property raises a change notification.
            WifiNetworks = ssids.Concat(new[] { otherNetworkItem }).ToList();
        }

        /// <summary>
        /// Unlike the other modals here, this one does not set ShowXToClose, so it keeps whatever
        /// the options default is.
        /// </summary>
        private async Task DisplayNoNetworksFoundModal(DurableWifiConnectionInfo connectionInfo)
        {
           
            var bodyString = _stringProvider.FormatTokenWithProductName("wifi_selection_no_networks_body", connectionInfo.ProductType.ModelType);

            var options = new ModalOptions
            {
                ModalKey = $"{ connectionInfo.ProductType.ModelType.GetDescription()}.NoNetworksModal",
                TitleToken = "wifi_selection_no_networks_title",
                BodyToken = bodyString,
                ModalIcon = "icon_warning",
                OptionsTokens = new[] { "ok_button" },
            };

            await _modalPresenter.PresentMultiOptionModal(options);            
        }

        async Task DisplayLostConnectionToDurableModal()
        {
                // This modal offers only a try-again option, and ShowXToClose is false.
                var options = new ModalOptions
                {
                    ModalKey = "DurableConnectionLostErrorModal",
                    ModalIcon = "illustration_lostConnection",
                    TitleToken = "durable_connection_lost_error_title",
                    BodyToken = "durable_connection_lost_error_body",
                    ShowXToClose = false,
                    OptionsTokens = new[] { "device_connection_error_tryagain" }
                };

                await _modalPresenter.PresentMultiOptionModal(options);
                // Runs only after the modal presentation task has been awaited, so the wizard is
                // reset after the modal call returns.
                CancelFinalizePairing();
        }

        /// <summary>
        /// Clears the finalizing state first and then moves the wizard back to position 0.
        /// </summary>
        void CancelFinalizePairing()
        {
            // Clear the state of being finalized
            _store.Dispatch(new CancelFinalizing());

            // Leave wifi page
            _store.Dispatch(new SetPosition(0));

            // Analytics
            _analyticsService.TrackEvent(AnalyticsConstants.Pairing.FinalizingPage, AnalyticsConstants.Pairing.FinalizingCancelled);
            // This event passes the same constant as both of its arguments.
            _analyticsService.TrackEvent(AnalyticsConstants.Pairing.DurableConnectionLostErrorAlertTryAgain, AnalyticsConstants.Pairing.DurableConnectionLostErrorAlertTryAgain);
        }
    }
}
