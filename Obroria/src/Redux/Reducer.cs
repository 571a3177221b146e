/*
 * Applies each dispatched action to the app state, which is passed by reference and changed field
 * by field in place. Reduce runs every function in its reducer list against the same state in
 * turn. The list holds only MainReducer, which matches the action on its runtime type and either
 * copies values from it or sets fixed values such as resets and flags. Actions that match no case
 * leave the state unchanged. Several features share fields: the current model type and number, for
 * example, are set by scanning, support-page and product-selection actions and cleared on logout.
 */
using Obroria.RobotCore.Robots.RobotCentricModel;
using Obroria.Redux.Actions;
using System.Collections.Generic;
using Obroria.Redux.Actions.Firmware;
using Obroria.RobotCore.Content.Models;
using static Obroria.Internationalization.TranslateExtension;
using Obroria.Redux.Actions.Auth;
using Obroria.Redux.Actions.DismissAlert;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.FinalizePairing;
using Obroria.Redux.Actions.FindProductDetailsSelectionPage;
using Obroria.Redux.Actions.HomeWifiConnection;
using Obroria.Redux.Actions.LandingPage;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ManageDurablePage;
using Obroria.Redux.Actions.Menu;
using Obroria.Redux.Actions.MessageBanners;
using Obroria.Redux.Actions.Pairing;
using Obroria.Redux.Actions.PairingWizard;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Redux.Actions.ProductControlHistory;
using Obroria.Redux.Actions.RobotSettingsWarrantyPage;
using Obroria.Redux.Actions.ScanQRCodePage;
using Obroria.Redux.Actions.StateHolderTesting;
using Obroria.Redux.Actions.SupportProductSelectionPage;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.AccountSettings;

namespace Obroria.Redux
{
    public static class Reducer
    {
        /// <summary>
        /// Builds the reducer list on every call and runs each entry in array order. Because all
        /// entries share the same ref, a later reducer sees the changes an earlier one made.
        /// </summary>
        public static void Reduce(ref Obroria.VeldeNex.State state, IReduxAction reduxAction)
        {
            var reducers = new ReducerFunc[] { MainReducer };
            foreach (var t in reducers)
            {
                t(ref state, reduxAction);
            }
        }

        /// <summary>
        /// Takes the state by ref so a reducer can assign its fields, or replace the whole state,
        /// and the change reaches the caller's variable.
        /// </summary>
        public delegate void ReducerFunc(ref Obroria.VeldeNex.State state, IReduxAction reduxAction);

        /// <summary>
        /// The switch takes the first case whose type pattern matches, and there is no default, so
        /// an unlisted action type is ignored. Every case assigns into the given state; none builds
        /// a new one.
        /// </summary>
        private static void MainReducer(ref Obroria.VeldeNex.State state, IReduxAction incomingReduxAction)
        {
            switch (incomingReduxAction)
            {
                case ConnectivityChanged action:
                    state.NetworkConnected = action.IsConnected;
                    break;

                case UpdateProgress action:
                    state.FirmwareProgress = action.ProgressAmount;
                    break;

                // Resets after an update. Progress returns to the text "0%" and the stored
                // firmware download is replaced by a fresh DownloadResults, so the old file no
                // longer stays in state.
                case UpdateFirmwareComplete _:
                    state.FirmwareProgress = "0%";
                    state.FirmwareFile = new RobotCore.Api.Client.DownloadResults();
                    break;

                // This case and the next both set the newest available version. This one stores
                // the request, and the next one stores the downloaded file.
                case DownloadFirmwareComplete action:
                    state.FirmwareRequest = action.FirmwareRequest;
                    state.NewestFirmwareVersionAvailable = action.FirmwareVersion;
                    break;

                case DownloadAndFirmwareRetrievalComplete action:
                    state.FirmwareFile = action.FirmwareFile;
                    state.NewestFirmwareVersionAvailable = action.FirmwareVersion;
                    break;

                // The current version is read from the robot's info response carried by the
                // action.
                case FirmwareInfoRetrieveFromRobotComplete action:
                    state.CurrentFirmwareVersion = action.RobotInfoResponse.FirmwareVersion;
                    break;

                case TimezoneListRetrieved action:
                    state.TimezoneList = action.TimezoneList;
                    state.TimezoneOnPhone = action.TimezoneOnPhone;
                    break;

                case ProductHistoryReceived action:
                    state.ProductHistoryResult = action.ProductHistoryResult;
                    break;

                // A failed request raises this flag, and the next request clears it. After
                // ProductHistoryRequested it reads false until another failure arrives.
                case ProductHistoryRequestFailed _:
                    state.RetrieveHistoryFailed = true;
                    break;

                case ProductHistoryRequested _:
                    state.RetrieveHistoryFailed = false;
                    break;

                // Logout resets only the MQTT address, the current model type and number, and the
                // support page title to None. Tokens, Wi-Fi choices and other fields keep their
                // values.
                case LoggedOut _:
                    state.MqttUrl = Option<string>.None;
                    state.CurrentModelType = Option<ModelType>.None;
                    state.CurrentModelNumber = Option<string>.None;
                    state.SupportPageTitle = Option<string>.None;
                    break;

                // The spinner is one flag, not a count. After two LoadingStarted actions, the
                // first LoadingComplete already hides it.
                case LoadingStarted _:
                    state.LoadingSpinnerVisible = true;
                    break;

                case LoadingComplete _:
                    state.LoadingSpinnerVisible = false;
                    break;

                case MessageBanner action:
                    state.BannerMessage = action.Message;
                    state.MessageBannerDataType = action.MessageBannerDataType;
                    state.MessageBannerColor = action.MessageBannerColor;
                    state.MessageBannerVisible = action.MessageBannerVisible;
                    break;

                case ShowErrorAlert action:
                    state.AlertIcon = action.Icon;
                    state.AlertTitle = action.Title;
                    state.AlertDescription = action.Description;
                    state.VideoUrl = action.VideoUrl;
                    break;

                case ShowUnableToRetrieveContentView _:
                    state.UnableToRetrieveContentViewVisible = true;
                    break;

                case HideUnableToRetrieveContentView _:
                    state.UnableToRetrieveContentViewVisible = false;
                    break;

                // ProvisioningPosition is the wizard step: Start sets 0, Next and Previous move by
                // one, and SetPosition jumps to a given step. Nothing here clamps it, so Previous
                // at 0 gives -1 and Next past the last step keeps counting.
                case Start _:
                    state.ProvisioningPosition = 0;
                    break;

                case Next _:
                    state.ProvisioningPosition++;
                    break;

                case Previous _:
                    state.ProvisioningPosition--;
                    break;

                case SetPosition action:
                    state.ProvisioningPosition = action.Position;
                    break;

                // The token is held only between getting it and sending it.
                // PairingSendTokenComplete empties it, while the thing name and timestamp stay.
                case PairingGetTokenComplete action:
                    state.TokenForRobot = action.Token;
                    state.ThingNameForRobot = action.ThingName;
                    state.PairingTimeStamp = action.TimeStamp;
                    break;

                case PairingSendTokenComplete _:
                    state.TokenForRobot = string.Empty;
                    break;

                // Choosing a network sets the SSID, security type and channel but leaves any
                // earlier password in place. PasswordEntered sets all four together.
                case NetworkSelected action:
                    state.SelectedWifiSsid = action.Ssid;
                    state.SelectedWifiSecurityType = action.SecurityType;
                    state.SelectedWifiChannel = action.Channel;
                    break;

                case PasswordEntered action:
                    state.SelectedWifiSsid = action.Ssid;
                    state.SelectedWifiSecurityType = action.SecurityType;
                    state.SelectedWifiPassword = action.Password;
                    state.SelectedWifiChannel = action.Channel;
                    break;

                // The model type comes from the scanned item's product type and the number from
                // its model number. Both replace any earlier selection.
                case QRCodeScanned action:
                    state.CurrentModelType = action.DurableInfo.ProductType.ModelType;
                    state.CurrentModelNumber = action.DurableInfo.ModelNumber;
                    break;

                case ShowFindProductDetailsPage action:
                    state.CurrentModelType = action.ModelType;
                    break;

                // Each FinalizePairing stores a new cancellation source in place of the old one.
                // The cancel and quit cases below both cancel whichever source is current, and the
                // ?. makes them do nothing before any finalizing has started.
                case Actions.Pairing.FinalizePairing _:
                    state.FinalizingCancellationTokenSource = new System.Threading.CancellationTokenSource();
                    break;

                case CancelFinalizing _:
                    state.FinalizingCancellationTokenSource?.Cancel();
                    break;

                case QuitFinalizing _:
                    state.FinalizingCancellationTokenSource?.Cancel();
                    break;

                // Fills the alert from localized strings with a fixed warning icon. Unlike
                // ShowErrorAlert, it does not touch VideoUrl, so a video URL from an earlier alert
                // remains.
                case FinalizingFailed _:
                    state.AlertIcon = "icon_warning";
                    state.AlertTitle = StringProviderService.GetString("finalizing_error_alert_title");
                    state.AlertDescription = StringProviderService.GetString("finalizing_error_alert_body");
                    break;

                case ValueChanged action:
                    state.GlobalValue = action.Value;
                    break;

                // Each alert's dismissal flag follows the action both ways, so an IsDismissed of
                // false clears an earlier dismissal.
                case DirtbinStatus action:
                    state.IsDirtBinStatusAlertDismissed = action.IsDismissed;
                    break;

                case FilterStatus action:
                    state.IsFilterStatusAlertDismissed = action.IsDismissed;
                    break;

                case FilterCriticalAirCareStatus action:
                    state.IsCarbonFilterCriticalAlertDismissed = action.IsDismissed;
                    break;

                case UserExperienceReviewRequested action:
                    state.PositiveExperience = action.IsPositiveExperience;
                    break;

                case OpenVideo action:
                    state.SelectedVideoUrl = action.SelectedVideoUrl;
                    break;

                case ProductCleanHistoryReceived action:
                    state.CleanHistoryResult = action.ProductHistoryResult;
                    break;

                case AllVideosSelected action:
                    // From a product's support page no model is named: its own stays current.
                    state.CurrentModelNumber = action.ModelNumber ?? state.CurrentModelNumber;
                    break;

                // Here the title comes from the action. The help-and-support and single-model
                // cases set the same three fields but use the localized support title.
                case ProductSelectedFromList action:
                    state.SupportPageTitle = action.PageName;
                    state.CurrentModelType = action.ModelType;
                    state.CurrentModelNumber = action.ModelNumber;
                    break;

                case HelpAndSupportSelected action:
                    state.SupportPageTitle = StringProviderService.GetString("support_title");
                    state.CurrentModelType = action.ModelType;
                    state.CurrentModelNumber = action.ModelNumber;
                    break;

                case FirmwareObjectForNameRetrieved action:
                    state.CurrentFirmwareObject = action.CurrentFirmwareObject;
                    break;

                // Clearing to null on request means no registration info from an earlier retrieval
                // is held while the new one is pending. The next case fills it in.
                case RetrieveProductRegistrationInfo _:
                    state.CurrentProductRegistrationInfo = null;
                    break;

                case ProductRegistrationInfoRetrieved action:
                    state.CurrentProductRegistrationInfo = action.ProductRegistrationInfo;
                    break;
                
                case OpenHomePage _:
                    // Going home empties the clean-history list rather than setting it to null.
                    state.CleanHistoryResult = new List<RobotCore.Api.Client.Models.DeviceHistory>();
                    state.LoadingSpinnerVisible = false; //Work around to clear loading spinner for ouput history error state
                    break;

                // The notification preference toggles follow what was last sent.
                case UpdateNotificationPreferences action:
                    state.NotificationPreferences = action.Preferences;
                    break;

                case OpenSupportPageWithSingleModel action:
                    state.SupportPageTitle = StringProviderService.GetString("support_title");
                    state.CurrentModelType = action.ModelType;
                    state.CurrentModelNumber = action.ModelNumber;
                    break;

                // The navigation saga shows the replenishment success page once this is
                // Connected.
                case Actions.R5BumperPage.DashReplenishmentConnectedSuccess _:
                    state.Dash.ConnectedStatus = Obroria.VeldeNex.DashConnectedStatus.Connected;
                    break;
            }
        }
    }
}
