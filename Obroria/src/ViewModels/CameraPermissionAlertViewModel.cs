/*
 * Drives the camera-permission prompt shown on the QR scan page. The constructor reads the camera
 * permission state to pick the OK button label and the denied flag, then builds two commands.
 * OkCommand either requests permission, when the state is not yet determined, or opens the app's
 * permission settings; both branches start loading and close the modal. NoCommand closes the modal
 * and moves the flow to manual entry. Each command records the user's choice through the analytics
 * service after its dispatches.
 */
using System.Reactive;
using System.Reactive.Disposables;
using StructuredLogging;
using ReactiveUI;
using Obroria.RobotCore;
using Obroria.Redux.Actions.ScanQRCodePage;
using Obroria.VeldeNex;
using Obroria.Utils;
using Obroria.Internationalization;
using Obroria.Redux.Actions.Loading;
using System.Reactive.Linq;
using static Obroria.RobotCore.AnalyticsConstants.Pairing;

namespace Obroria.ViewModels
{
    public class CameraPermissionAlertViewModel : ReactiveObject
    {
        #region Properties
        private string _alertTitle;
        private bool _permissionIsDenied;
        private string _alertDescription;
        private string _okButtonText;

        public ReactiveCommand<Unit, Unit> OkCommand;
        public ReactiveCommand<Unit, Unit> NoCommand;

        public IPermissionService _permissionService;
        public IAnalyticsService _analyticsService;
        public IStringProvider _stringProvider;
        public IAppStore _store;

        public string AlertTitle
        {
            get => _alertTitle;
            set => this.RaiseAndSetIfChanged(ref _alertTitle, value);
        }

        public bool PermissionIsDenied
        {
            get => _permissionIsDenied;
            set => this.RaiseAndSetIfChanged(ref _permissionIsDenied, value);
        }

        public string AlertDescription
        {
            get => _alertDescription;
            set => this.RaiseAndSetIfChanged(ref _alertDescription, value);
        }

        public string OkButtonText
        {
            get => _okButtonText;
            set => this.RaiseAndSetIfChanged(ref _okButtonText, value);
        }

        #endregion

        #region Events

        public CameraPermissionAlertViewModel(IAppStore appStore, IPermissionService permissionService, IAnalyticsService analyticsService,
                                              IStringProvider stringProvider)
        {
            _store = appStore;
            _permissionService = permissionService;
            _analyticsService = analyticsService;
            _stringProvider = stringProvider;

            // Any state other than NotDetermined, including Denied, gets the settings label, which
            // matches the settings branch of OkCommand.
            if (_permissionService.CurrentCameraPermissionState() == CameraPermissionState.NotDetermined)
            {
                OkButtonText = _stringProvider.GetString("camera_permission_alert_ok");
            }
            else
            {
                OkButtonText = _stringProvider.GetString("camera_permission_alert_authorize_settings");
            }

            // This is evaluated once at construction; the property is not updated if the
            // permission changes while the view model is alive.
            PermissionIsDenied = _permissionService.CurrentCameraPermissionState() == CameraPermissionState.Denied;

            OkCommand = ReactiveCommand.Create(() =>
                {
                    // The state is queried again when the command runs, so the branch follows the
                    // current permission rather than the state that chose OkButtonText.
                    if (_permissionService.CurrentCameraPermissionState() == CameraPermissionState.NotDetermined)
                    {
                        _store.Dispatch(new LoadingStarted());
                        _store.Dispatch(new CameraPermissionModalClose());
                        _permissionService.RequestCameraPermission();
                    }
                    else
                    {
                        // Here the settings screen is opened before the loading and close actions
                        // are dispatched, which is the reverse of the request branch.
                        _permissionService.PushToAppPermissionSettings();
                        _store.Dispatch(new LoadingStarted());
                        _store.Dispatch(new CameraPermissionModalClose());
                    }
                    _analyticsService.TrackEvent(ScanQRCodePage, OkCameraPermissionSelected);
                });

            NoCommand = ReactiveCommand.Create(() =>
            {
                _store.Dispatch(new LoadingStarted());
                _store.Dispatch(new CameraPermissionModalClose());
                // After loading starts and the modal closes, this action is dispatched to the
                // store so the flow continues to manual entry instead of scanning.
                _store.Dispatch(new ContinueToManualEntryCommand());
                _analyticsService.TrackEvent(ScanQRCodePage, NoCameraPermissionSelected);
            });
        }
        #endregion
    }
}
