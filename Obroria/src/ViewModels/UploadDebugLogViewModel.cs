/*
 * Gathers network details into the log, then uploads a debug log, with the loading spinner tied to
 * the command's running state. The command is built on activation and runs two steps in order. It
 * first logs the network info. It then runs an iOS-only scan of the local network and uploads the
 * log. A successful upload dispatches DebugLogUploaded. Any failure surfaces through the command's
 * ThrownExceptions as an error alert.
 */
using System;
using ReactiveUI;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.RobotCore.Api.Client;
using System.Reactive;
using Obroria.Utils;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ErrorAlerts;
using System.Threading.Tasks;
using Xamarin.Forms;
using Obroria.Models;
using Obroria.Internationalization;
using Obroria.RobotCore.Models;
using Obroria.Redux.Actions.UploadDebugLogPage;
using StructuredLogging;
using System.Reactive.Disposables;

namespace Obroria.ViewModels
{
    public class UploadDebugLogViewModel : ReactiveObject, IActivatableViewModel
    {
        private readonly IAppStore _store;
        private readonly INetworkScanner _networkScanner;
        private readonly IObroriaApiClient _obroriaApiClient;
        private readonly IDebugLogUploader _debugLogUploader;
        private readonly IConnectivityService _connectivityService;
        public ReactiveCommand<Unit, Unit> GenerateDebugLogCommand;
        public IObservable<bool> LoadingSpinnerVisibleObservable;
        private readonly string _failedToUploadDebugLogTitle;
        private readonly string _failedToUploadDebugLogBody;
        readonly ViewModelActivator _activator = new ViewModelActivator();
        ViewModelActivator IActivatableViewModel.Activator => _activator;

        public UploadDebugLogViewModel(IAppStore store,
            IDebugLogUploader debugLogUploader,
            IStringProvider stringProvider,
            INetworkScanner networkScanner,
            IObroriaApiClient obroriaApi,
            IConnectivityService connectivityService)
        {
            _store = store;
            _networkScanner = networkScanner;
            _obroriaApiClient = obroriaApi;
            _debugLogUploader = debugLogUploader;
            _connectivityService = connectivityService;
            // The alert text is resolved once here, so later language changes do not affect it.
            _failedToUploadDebugLogTitle = stringProvider.GetString("upload_debug_log_failure_title");
            _failedToUploadDebugLogBody = stringProvider.GetString("upload_debug_log_failure_body");

            // Both the command and LoadingSpinnerVisibleObservable stay null until the view
            // activates this view model.
            this.WhenActivated(disposable =>
            {
                GenerateDebugLogCommand = ReactiveCommand.CreateFromTask(async () =>
                {
                    GetNetworkDetails();
                    await ScanNetworkAndUploadDebugLog();
                })
                  .DisposeWith(disposable);
                // Every exception from the command ends here, including the one thrown when the
                // upload reports failure. The user then sees the same alert whatever the cause.
                GenerateDebugLogCommand.ThrownExceptions.Subscribe(error => _store.Dispatch(new ShowErrorAlert(_failedToUploadDebugLogTitle, _failedToUploadDebugLogBody, iconName: "icon_warning_critical")));
                // IsExecuting is true from start to finish of each run, so the spinner covers both
                // the scan and the upload.
                LoadingSpinnerVisibleObservable = GenerateDebugLogCommand.IsExecuting;
            });
        }

        public void GetNetworkDetails()
        {
            var networkInfo = _networkScanner.GetNetworkInfo();
            StructuredLogger.Debug($"Network details: {networkInfo}");
        }

        /// <summary>
        /// The network scan runs only on iOS with a live connection, logging the IP and MAC address
        /// of each device it finds. The upload runs on every platform.
        /// </summary>
        public async Task ScanNetworkAndUploadDebugLog()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (_connectivityService.IsNetworkConnected())
                {
                    var ipMacPairs = await _networkScanner.ScanNetwork();
                    foreach (var device in ipMacPairs)
                    {
                        StructuredLogger.Debug($"Connected Device: IP: {device.IPAddress}, MacAddress: {device.MacAddress}");
                    }
                }
            }

            DebugLogResult logResult = await _debugLogUploader.UploadDebugLog();
            if (logResult.IsSuccess)
            {
                _store.Dispatch(new DebugLogUploaded());
            }
            else
            {
                // The exception has no message because it only needs to reach ThrownExceptions,
                // which shows the upload failure alert.
                throw new Exception();
            }
        }
    }
}
