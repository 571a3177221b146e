/*
 * Holds the state for a firmware page about one connected device, identified by the thing name
 * taken from the product controller. Device updates arrive through ConnectedDeviceObservable,
 * which copies the version fields and calls RefreshCloudOtaStatus. That method merges the device's
 * update-available flag with the cloud OTA phase into UpdateStatus and PercentComplete. While the
 * view is active, changes to those two properties rebuild the title and icon on the main thread.
 * UpdateFirmwareCommand first asks the cloud to run the update and falls back to the durable
 * wizard. The timer from GetFirmwareUpdateProgressObservable keeps polling cloud progress while an
 * update runs.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Extensions;
using Obroria.Internationalization;
using Obroria.IoTClient;
using Obroria.IoTClient.WebSockets.OtaEvents;
using Obroria.OtaEvents;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Wifi;
using static Obroria.Redux.Projections;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Pairing;
using Obroria.RobotCore.Wizard;
using Obroria.Services;
using Obroria.Ui.Helpers;
using Obroria.Ui.Pairing;
using Obroria.Ui.ProductControlV2;
using Obroria.Utils;
using Obroria.Validators;
using FFImageLoading.Forms;
using ReactiveUI;
using StructuredLogging;
using Xamarin.Forms;
namespace Obroria.ViewModels
{
    public class ProductFirmwarePageViewModel : ReactiveObject, IActivatableViewModel
    {
        
        /// <summary>
        /// Only some dependencies are kept as fields: durableWizardService is used just inside the
        /// command lambda, which captures it, and productController is read once for the thing
        /// name. The three status strings are looked up once here, so UpdateTitle never fetches
        /// them again.
        /// </summary>
        public ProductFirmwarePageViewModel(IAppStore store, IThingsService thingsService, IStringProvider stringProvider,IDurableWizardService durableWizardService, IProductController productController,  ICloudFirmwareUpdater cloudFirmwareUpdater, IXamarinFormsDevice xamarinFormsDevice)
        {
            _appStore = store;
            _thingsService = thingsService;
            _stringProvider = stringProvider;
            _cloudFirmwareUpdater = cloudFirmwareUpdater;
            _xamarinFormsDevice = xamarinFormsDevice;
            _firmwareStatusUpToDateText = _stringProvider.GetString("firmware_up_to_date_title");
            _firmwareStatusUpdateAvailableText = _stringProvider.GetString("firmware_update_available");
            _firmwareStatusUpdateInProgText = _stringProvider.GetString("firmware_update_in_progress");
            
            // Every later service call and the device observable are keyed on this one name, and
            // nothing here changes it afterwards.
            _thingName = productController.thingName;
            
            //Force fetch of off-device firmware updates on load so we have updates that are off-device
            _thingsService.RefreshAvailableFirmwareUpdates(_thingName);
            
            // The spinner follows the store's loading state, so the LoadingStarted and
            // LoadingComplete dispatches in this class are what show and hide it.
            LoadingSpinnerIsVisibleObservable = store.Observe(LoadingSpinnerVisible);
            
            // This is evaluated once, while FirmwareReleaseNotes still holds String.Empty, so it
            // starts as false; setting FirmwareReleaseNotes later does not recompute it.
            FirmwareReleaseNotesVisibility = !string.IsNullOrEmpty(FirmwareReleaseNotes);

            // Both subscriptions are disposed when the view deactivates, so title and icon only
            // track changes while the page is active.
            this.WhenActivated(disposable =>
            {
                // WhenAnyValue also emits the current value on subscription, so the title is built
                // as soon as the view activates, not only on the first change.
                this.WhenAnyValue(vm => vm.PercentComplete).ObserveOn(RxApp.MainThreadScheduler).Do(value =>
                {
                    this.UpdateTitle();
                }).Subscribe().DisposeWith(disposable);
                // A status change refreshes both the icon and the title, because the title text
                // also depends on UpdateStatus.
                this.WhenAnyValue(vm => vm.UpdateStatus).ObserveOn(RxApp.MainThreadScheduler).Do(value =>
                {
                    this.UpdateStatusIcon();
                    this.UpdateTitle();
                }).Subscribe().DisposeWith(disposable);
            });
            // Do only attaches a side effect, so none of this runs until something subscribes, and
            // it runs once per subscriber for each emitted device. Null devices are ignored
            // entirely.
            ConnectedDeviceObservable = _thingsService.ThingObservable(_thingName).Do(async device =>
            {
                if (device != null)
                    {
                        // A missing product type falls back to SpinWave2 here, but the visibility
                        // check below reads the model type directly, so the same device gets
                        // IsFirmwareMainVisible false.
                        _currentModelType = device?.ProductType?.ModelType ?? ModelType.SpinWave2;
                        // This must be computed before the fields below are overwritten. It is
                        // false for the first device, because _currentConnectedDevice is still
                        // null. Example: shown version "1.2" and the device now reports "1.3"
                        // gives true, which lets RefreshCloudOtaStatus ignore a stale InProgress
                        // phase.
                        var versionChangedByShadow = _currentConnectedDevice != null && (this.InstalledFirmwareVersion !=
                                                     device.FirmwareWifiVersion
                                                     ||
                                                     this.InstalledFirmwareMainVersion != device.FirmwareMainVersion);
                        
                        // Stored before RefreshCloudOtaStatus runs, since that method and
                        // UpdateTitle read the update list from this field.
                        _currentConnectedDevice = device;
                        InstalledFirmwareVersion = device.FirmwareWifiVersion;
                        AvailableFirmwareVersion = device.LatestFirmwareVersion;
                        InstalledFirmwareMainVersion = device.FirmwareMainVersion;
                        AvailableFirmwareMainVersion = device.LatestFirmwareMainVersion;
                        
                        // The main-firmware version row is shown only for SpinWave2 devices.
                        if (device?.ProductType?.ModelType == ModelType.SpinWave2)
                        {
                            IsFirmwareMainVisible = true;
                        }
                        else
                        {
                            IsFirmwareMainVisible = false;
                        }

                        // Resetting the counter after the refresh makes the progress timer skip
                        // its next two ticks. Ticks at count 0 and 1 only increment, and the third
                        // tick polls, about twelve seconds later at the 4-second interval.
                        await RefreshCloudOtaStatus(versionChangedByShadow); 
                        _otaUpdatePollCount = 0;
                        // Clears a spinner left by the update command once fresh device data has
                        // been processed.
                        _appStore.Dispatch(new LoadingComplete());
                    }
                
                
            });

            // Runs asynchronously; while it executes, ReactiveCommand prevents a second concurrent
            // run.
            UpdateFirmwareCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                StructuredLogger.Info("we are in the update command");
                _appStore.Dispatch(new LoadingStarted());
                // The next pending update supplies the from and to versions, the type and the
                // language for the cloud request; with none pending, the spinner is cleared and
                // nothing else happens.
                var firmwareUpdate = _currentConnectedDevice.GetNextFirmwareUpdate();
                if (firmwareUpdate == null)
                {
                    _appStore.Dispatch(new LoadingComplete());
                    return;
                }

                DurableWifiConnectionInfo wifiConnection;
                // UpdateFailStatus turns true only in RefreshCloudOtaStatus, on a Fail or Timeout
                // phase, and nothing in this class clears it. After one failed cloud OTA, every
                // later press skips the cloud request and goes straight to the wizard.
                if (!this.UpdateFailStatus)
                {
                    var cloudUpdateRequested = await _cloudFirmwareUpdater.RequestCloudOta(_thingName, firmwareUpdate.FromVersion,
                        firmwareUpdate.Version, firmwareUpdate.FirmwareType, firmwareUpdate.Language);
                    // The spinner is cleared whether or not the cloud accepted the request, before
                    // either branch below runs.
                    _appStore.Dispatch(new LoadingComplete());

                    if (cloudUpdateRequested)
                    {
                        // These are view-bound properties, so they are set on the main thread.
                        // PercentComplete 0 makes the title read the in-progress text with "
                        // (0%)".
                        _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
                        {
                            UpdateStatus = UpdateStatusType.InProgress;
                            PercentComplete = 0;
                        });
                    }
                    else
                    {
                        // When the cloud declines, durable Wi-Fi connection info decides the
                        // route. IconPet devices, or a missing record, go to the product details
                        // screen instead of starting the wizard.
                        wifiConnection = await durableWizardService.GetDurableConnectionInfo(_thingName);
                        if (wifiConnection != null && wifiConnection.ProductType.ModelType != ModelType.IconPet)
                        {
                            durableWizardService.Start(PairingType.FirmwareUpdate, wifiConnection);
                        }
                        else
                        {
                            // launch OTA progress screen first, since IoT client hasn't been established yet
                            durableWizardService.GetProductDetails(PairingType.FirmwareUpdate);
                        }
                    }
                }
                else
                {
                    wifiConnection = await durableWizardService.GetDurableConnectionInfo(_thingName);
                    if (wifiConnection != null && wifiConnection.ProductType.ModelType != ModelType.IconPet)
                    {
                        // Only this failure path copies the pending firmware updates onto the
                        // connection info before starting the wizard.
                        wifiConnection.FirmwareUpdates = _currentConnectedDevice.FirmwareUpdates;
                        durableWizardService.Start(PairingType.FirmwareUpdate, wifiConnection);
                    }
                    else
                    {
                        // launch OTA progress screen first, since IoT client hasn't been established yet
                        durableWizardService.GetProductDetails(PairingType.FirmwareUpdate);
                    }
                }
            });
        }

        /// <summary>
        /// The interval observable is built once and cached, so the scheduler argument matters only
        /// on the first call. Each subscription starts its own timer, but all timers share
        /// _otaUpdatePollCount.
        /// </summary>
        public IObservable<long> GetFirmwareUpdateProgressObservable(IScheduler scheduler = null)
        {
            if (FirmwareUpdateProgressRefresher == null)
            {
                FirmwareUpdateProgressRefresher = Observable.Interval(TimeSpan.FromSeconds(4), scheduler ??
                        RxApp.TaskpoolScheduler)
                    .Do(async value =>
                    {
                        // Cloud progress is fetched only while UpdateStatus is InProgress and the
                        // counter has passed 1; every tick still increments the counter.
                        if (_otaUpdatePollCount > 1 && UpdateStatus == UpdateStatusType.InProgress)
                        {
                            await RefreshCloudOtaStatus();
                        }

                        _otaUpdatePollCount++;
                    });
            }

            return FirmwareUpdateProgressRefresher;
        }
        
        /// <summary>
        /// The update-available flag is read before the await, from the device stored at call time.
        /// Status and percentage are first worked out in locals and applied on the main thread at
        /// the end.
        /// </summary>
        private async Task RefreshCloudOtaStatus(bool versionChangedByShadow = false)
        {
            var thingName = _thingName;
            var updateAvailable = _currentConnectedDevice.IsFirmwareUpdateAvailable();
            var ota = await _cloudFirmwareUpdater.GetCloudOtaProgress(_thingName);

            // The failure flag is only recorded here; the status itself is still decided by the
            // branches below. For example, a Fail phase while not InProgress takes the first
            // branch.
            if (ota.Phase == OtaPhaseType.Fail || ota.Phase == OtaPhaseType.Timeout)
            {
                UpdateFailStatus = true;
            }

            // -1 means leave PercentComplete as it is; only the in-progress branch replaces it.
            int localPercentComplete = -1;
            UpdateStatusType localUpdateStatus = this.UpdateStatus;

            // This branch is tested first. Unless UpdateStatus is already InProgress (the update
            // command sets that after a successful cloud request) or the cloud phase is InProgress
            // or Finalizing, the status follows the device's own update-available flag.
            if (!(this.UpdateStatus == UpdateStatusType.InProgress ||
                  (ota.Phase == OtaPhaseType.InProgress || ota.Phase == OtaPhaseType.Finalizing)) ||
                (versionChangedByShadow && (ota.Phase == OtaPhaseType.InProgress || ota.Phase ==
                    OtaPhaseType.Finalizing)))
            {
                // No update in progress, or the shadow already reports a new version while cloud OTA still shows progress.
                // Refresh status with firmware update data
                localUpdateStatus = updateAvailable ? UpdateStatusType.Available : UpdateStatusType.UpToDate;
            }
            else if (ota.Phase == OtaPhaseType.InProgress || ota.Phase == OtaPhaseType.Finalizing)
            {
                //Update in progress
                localUpdateStatus = UpdateStatusType.InProgress;
                // Reached only when the first test failed, which here means versionChangedByShadow
                // is false. A cloud value of 42 makes the title show " (42%)".
                localPercentComplete = ota.PercentComplete;
            }
            else if (!updateAvailable && (ota.Phase == OtaPhaseType.Success || ota.Phase == OtaPhaseType.Unknown))
            {
                // OTA is completed or not-supported, and no "new update available"
                // Success => Verified that we are using latest firmware; Unknown => we are using an old nucleo firmware that doesn't send OTA updates at all.
                localUpdateStatus = UpdateStatusType.UpToDate;
            }
            else
            {
                // The later branches run only when UpdateStatus is already InProgress and the
                // phase is neither InProgress nor Finalizing. Fail, Timeout, or Success or Unknown
                // with an update still available all land here, moving the status back to
                // Available.
                localUpdateStatus = UpdateStatusType.Available;
            }
            
            _xamarinFormsDevice.BeginInvokeOnMainThread(() =>
            {
                // Both 100 and negative values are dropped. A last report of 97 followed by 100
                // leaves PercentComplete at 97, and the change of status then replaces the
                // percentage title.
                if (localPercentComplete >= 0 && localPercentComplete < 100)
                {
                    PercentComplete = localPercentComplete;
                }

                // Assigning a new status fires the activation subscriptions, which rebuild the
                // icon and title.
                if (localUpdateStatus != UpdateStatus)
                {
                    UpdateStatus = localUpdateStatus;

                }
            });
        }

        /// <summary>
        /// Sends a nested firmware.autoUpdate setting for the current device, with the model type
        /// recorded from the last device. Any exception while building or dispatching is logged and
        /// not rethrown, including when no device has arrived yet.
        /// </summary>
        public void AutoUpdatesChanged(bool isEnabled)
        {
            try
            {
                var deviceSettings = new { firmware = new { autoUpdate = isEnabled } };

                _appStore.Dispatch(new UpdateDeviceRequested(deviceSettings,_currentConnectedDevice.ThingName,_currentModelType, false,false,true));
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Error in toggeling auto firmware update: {ex}");
            }
        }
        
        /// <summary>
        /// Available and UpToDate load file images by name. InProgress sets only the separate
        /// animated source.
        /// </summary>
        public void UpdateStatusIcon()
        {
            switch(UpdateStatus)
            {
                case UpdateStatusType.Available:
                    FirmwareStatusIcon = ImageSource.FromFile("icon_warning");
                    break;
                case UpdateStatusType.InProgress:
                    // The gif is looked up by its full resource name in the Obroria assembly, so
                    // renaming the file or its folder breaks it. FirmwareStatusIcon keeps its
                    // previous image while the status is in progress.
                    InProgressImageSource = new EmbeddedResourceImageSource("Obroria.Resources.Animations.update_in_progress.gif", Assembly.Load(new AssemblyName("Obroria")));
                    break;
                case UpdateStatusType.UpToDate:
                    FirmwareStatusIcon = ImageSource.FromFile("icon_success");
                    break;
            }
        }

        /// <summary>
        /// Starts from the up-to-date text, so a status outside the three cases still gets that
        /// title. Example: Available with two pending updates gives the available text plus " (2)";
        /// with zero updates or no device, no count is appended.
        /// </summary>
        public void UpdateTitle()
        {
            var title = _firmwareStatusUpToDateText;
            switch(UpdateStatus)
            {
                case UpdateStatusType.Available:
                    title = _firmwareStatusUpdateAvailableText;
                    var numberOfUpdates = _currentConnectedDevice?.GetFirmwareUpdates().Count() ?? 0;
                    if (numberOfUpdates > 0)
                    {
                        title += string.Format(" ({0})", numberOfUpdates);
                    }
                    break;
                case UpdateStatusType.InProgress:
                    title = _firmwareStatusUpdateInProgText;
                    // Reads the field directly. -1, the initial value, leaves out the percentage,
                    // while 0 gives " (0%)".
                    if (_percentComplete >= 0)
                    {
                        title += string.Format(" ({0}%)", _percentComplete);
                    }
                    break;
                case UpdateStatusType.UpToDate:
                    title = _firmwareStatusUpToDateText;
                    break;
            }

            FirmwareTitle = title;
        }

        public IObservable<string> DeviceFirmwareObservable { get; }
        public IObservable<string> CurrentFirmwareObservable { get; }
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }
        /// <summary>
        /// Cached by GetFirmwareUpdateProgressObservable. Because the setter is public, assigning
        /// null makes the next call build a new timer.
        /// </summary>
        public IObservable<long> FirmwareUpdateProgressRefresher { get; set; }
        /// <summary>
        /// Device handling happens only while something is subscribed to this.
        /// </summary>
        public IObservable<ConnectedDevice> ConnectedDeviceObservable { get; set; }
        /// <summary>
        /// This is the same instance returned by the explicit interface member below, which
        /// WhenActivated depends on.
        /// </summary>
        public readonly ViewModelActivator Activator = new ViewModelActivator();
        private readonly string _firmwareStatusUpToDateText;
        private readonly string _firmwareStatusUpdateAvailableText;
        private readonly string _firmwareStatusUpdateInProgText;
        private readonly IAppStore _appStore;
        private readonly IThingsService _thingsService;
        private readonly IStringProvider _stringProvider;
        private readonly ICloudFirmwareUpdater _cloudFirmwareUpdater;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        
        private ConnectedDevice _currentConnectedDevice;

        /// <summary>
        /// Holds IconPet until the first device arrives. AutoUpdatesChanged sends this value.
        /// </summary>
        private ModelType _currentModelType = ModelType.IconPet;
        private ImageSource _firmwareStatusIcon;
        private EmbeddedResourceImageSource _inProgressImageSource;
        private string _firmwareTitle;

        private string _thingName = "";
        /// <summary>
        /// Shared between the device handler, which resets it to 0, and the progress timer, which
        /// increments it on every tick.
        /// </summary>
        private int _otaUpdatePollCount = 0;

        /// <summary>
        /// "--" is shown for each version until the first device supplies real values.
        /// </summary>
        private string _installedFirmwareMainVersion = "--";
        private bool _isFirmwareMainVisible = false;
        private string _installedFirmwareVersion = "--";
        private bool _existingFirmwareUpdateInfo = false;
        private string _availableFirmwareVersion = "--";
        private string _availableFirmwareMainVersion = "--";
        private string _firmwareReleaseNotes = String.Empty;
        /// <summary>
        /// -1 means no progress is known yet. UpdateTitle leaves out the percentage for it.
        /// </summary>
        private int _percentComplete = -1;
        private bool _firmwareReleaseNotesVisibility;
        /// <summary>
        /// The page starts as up to date until RefreshCloudOtaStatus decides otherwise.
        /// </summary>
        private UpdateStatusType _updateStatus = UpdateStatusType.UpToDate;
        /// <summary>
        /// Set on a cloud Fail or Timeout phase. It routes the update command to the wizard path.
        /// </summary>
        private bool _updateFailStatus;
        public ReactiveCommand<Unit, Unit> UpdateFirmwareCommand;

        public ImageSource FirmwareStatusIcon { get => _firmwareStatusIcon;
            set => this.RaiseAndSetIfChanged(ref _firmwareStatusIcon, value); }
        public EmbeddedResourceImageSource InProgressImageSource { get => _inProgressImageSource;
            set => this.RaiseAndSetIfChanged(ref _inProgressImageSource, value); }
        public string FirmwareTitle { get => _firmwareTitle;
            set => this.RaiseAndSetIfChanged(ref _firmwareTitle, value); }
        public string InstalledFirmwareMainVersion { 
            get => _installedFirmwareMainVersion;
            set => this.RaiseAndSetIfChanged(ref _installedFirmwareMainVersion, value);
        }
        public bool IsFirmwareMainVisible { 
            get => _isFirmwareMainVisible;
            set => this.RaiseAndSetIfChanged(ref _isFirmwareMainVisible, value);
        }
        public string InstalledFirmwareVersion { 
            get => _installedFirmwareVersion;
            set => this.RaiseAndSetIfChanged(ref _installedFirmwareVersion, value);
        }
        public bool ExistingFirmwareUpdateInfo { 
            get => _existingFirmwareUpdateInfo;
            set => this.RaiseAndSetIfChanged(ref _existingFirmwareUpdateInfo, value);
        }
        public string AvailableFirmwareVersion { 
            get => _availableFirmwareVersion;
            set => this.RaiseAndSetIfChanged(ref _availableFirmwareVersion, value);
        }
        public string AvailableFirmwareMainVersion { 
            get => _availableFirmwareMainVersion;
            set => this.RaiseAndSetIfChanged(ref _availableFirmwareMainVersion, value);
        }
        public string FirmwareReleaseNotes { 
            get => _firmwareReleaseNotes;
            set => this.RaiseAndSetIfChanged(ref _firmwareReleaseNotes, value);
        }
        public bool FirmwareReleaseNotesVisibility { get => _firmwareReleaseNotesVisibility;
            set => this.RaiseAndSetIfChanged(ref _firmwareReleaseNotesVisibility, value); }

        public int PercentComplete {
            get => _percentComplete;
            set => this.RaiseAndSetIfChanged(ref _percentComplete, value);
        }
        public UpdateStatusType UpdateStatus {
            get => _updateStatus;
            set => this.RaiseAndSetIfChanged(ref _updateStatus, value);
        }
        public bool UpdateFailStatus {
            get => _updateFailStatus;
            set => this.RaiseAndSetIfChanged(ref _updateFailStatus, value);
        }
        public ReactiveCommand<Unit, Unit> GetInfoCommand { get; }
        ViewModelActivator IActivatableViewModel.Activator => Activator;
    }
}
