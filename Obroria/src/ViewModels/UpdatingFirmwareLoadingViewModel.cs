/*
 * Runs the firmware-update screen for a device that is being paired or updated. The constructor
 * reads the model and pairing type from the durable wizard service and loads the model's
 * animation, success image and texts. It then starts the update at once, which disables device
 * sleep and dispatches UpdateFirmwareRequest with a fresh cancellation token. At "100%", the
 * progress strings from the store switch the screen to a rebooting message. In firmware-update
 * mode it then waits for Wi-Fi and syncs things before advancing the wizard; in pairing mode it
 * shows the success screen after 15 seconds. NextCommand and CloseModalCommand both re-enable
 * sleep before moving the wizard or cancelling.
 */
using System.Threading;
using System.Threading.Tasks;
using Obroria.ApiModels;
using Obroria.Extentions;
using Obroria.FirmwareUpdate.Structs;
using Obroria.Redux.Actions.Firmware;
using Obroria.Redux.Actions.PairingWizard;
using Xamarin.Forms;
using Obroria.Utils;
using System.Reactive.Linq;
using ReactiveUI;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.RobotCore;
using Obroria.RobotCore.Content;
using System;
using Obroria.Ui.Pairing;
using Obroria.RobotCore.Devices;
using Syncfusion.SfChart.XForms;
using static Obroria.Controls.AnimationView;
using Obroria.Internationalization;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Internal;
using Obroria.RobotCore.Wizard;
using StructuredLogging;
using Obroria.Redux.Actions.Things;

namespace Obroria.ViewModels
{
    //This class is used by both firmware-update and pairing. 
    public class UpdatingFirmwareLoadingViewModel : ReactiveObject
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these strings come from the
        /// static string provider rather than from the injected one.
        /// </summary>
        private readonly string firmwareUpdatedSuccessfullyTitle = TranslateExtension.StringProviderService.GetString("firmware_update_complete_title");
        // Firmware update successfully description depends on product type
        private string firmwareUpdatedSuccessfullyDesc = "";

        private readonly VeldeNex.IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly IConnectivityService _wifiConnector;
        private readonly IThingsService _thingsService;
        /// <summary>
        /// Created in StartFirmwareUpdate; its token goes into the update request and the
        /// reconnection wait, and CancelFirmwarePairing cancels it.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        IDeviceSleepMode _preventDeviceFromSleep;

        private string _updateFirmwareTitle;
        private readonly string updatingFirmwareTitle = TranslateExtension.StringProviderService.GetString("updating_firmware_title");

        private string _updateFirmwareDesc;
        private readonly string updatingFirmwareDesc = TranslateExtension.StringProviderService.GetString("updating_firmware_desc");

        /// <summary>
        /// The initial value is set directly, so the setter's visibility rule does not run and
        /// _videoIsVisible starts false.
        /// </summary>
        private VideoStatus _currentVideoStatus = VideoStatus.Playing;
        private string _animationFileName;
        private ImageSource _updateFirmwareImage;

        private bool _shouldShowClose = false;
        public ReactiveCommand<Unit, Unit> NextCommand;

        public ReactiveCommand<Unit, Unit> CloseModalCommand;

        private bool _successScreenIsVisible = false;
        private bool _progressIsVisible = true;
        private bool _videoIsVisible = false;
        /// <summary>
        /// Overwritten in the constructor with the wizard's model type.
        /// </summary>
        private ModelType _modelType = ModelType.IconPet;

        public UpdatingFirmwareLoadingViewModel(VeldeNex.IAppStore store, IAnalyticsService analyticsService,
                IConnectivityService wifiConnector, IImageFileForModelNumber imageFileForModelNumber, IStringNameForModelType stringNameForModelType,
                IDeviceSleepMode preventDeviceFromSleep, IThingsService thingsService, IDurableWizardService durableWizardService, IStringProvider stringProvider)
        {
            _store = store;
            _analyticsService = analyticsService;
            _wifiConnector = wifiConnector;
            _thingsService = thingsService;
            _updateFirmwareTitle = updatingFirmwareTitle;
            _preventDeviceFromSleep = preventDeviceFromSleep;

            var modelType = durableWizardService.DurableInfo.ProductType.ModelType;
            ModelType = modelType;
            AnimationFileName = imageFileForModelNumber.GetProductSpecificAnimationFileName(ImageFileForModelNumber.AnimationName.FirmwareUpdate, modelType, ModelColor.Unspecified);
            UpdateFirmwareImage = (ImageSource)imageFileForModelNumber.GetProductSpecificImageFileName(ImageFileForModelNumber.ImageName.IllustrationFirmwareUpdateSuccess, modelType, ModelColor.Unspecified);
            _updateFirmwareDesc = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RobotFirmwareUpdatingDescription, modelType);
            // Must run before the progress handler can read _cancellationTokenSource, which this
            // call creates.
            StartFirmwareUpdate(modelType);

            // Only the SmartClean1 model shows a close button on this screen.
            ShouldShowClose = (modelType == ModelType.SmartClean1);

            var pairingType = durableWizardService.PairingType;

            // The success description is set only for CrossWave3 outside firmware-update mode and
            // stays empty otherwise; the key is lower-cased, for example
            // firmware_update_complete_desc_crosswave3.
            if ((modelType == ModelType.CrossWave3) && (pairingType != PairingType.FirmwareUpdate))
            {
                firmwareUpdatedSuccessfullyDesc = stringProvider.GetString($"firmware_update_complete_desc_{modelType}".ToLower());
            }

            // Do only attaches side effects, so nothing here runs until something subscribes to
            // FirmwareProgressObservable, and it runs once per subscription. Rx does not await the
            // async lambda, so each value's 300 ms delay and the later awaits run alongside the
            // stream.
            FirmwareProgressObservable = store.Observe(Redux.Projections.FirmwareProgress).Do(async firmwareProgress =>
            {
                await Task.Delay(300);

                // Only the exact string "100%" triggers completion; every other progress value
                // passes through with no effect here.
                if (firmwareProgress.Equals("100%"))
                {
                    UpdateFirmwareTitle = stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.RobotFirmwareRebooting, modelType);
                    UpdateFirmwareDesc = string.Empty;
                    ProgressIsVisible = false;

                    if (pairingType == PairingType.FirmwareUpdate)
                    {
                        var ssid = durableWizardService.DurableInfo.Ssid;

                        // Waits for the phone to rejoin the saved SSID, passing 60 and the
                        // update's cancellation token. Next and UpdateFirmwareComplete are
                        // dispatched only after both this wait and the sync complete.
                        await _wifiConnector.WaitForConnectionChange(true, 60, _cancellationTokenSource.Token, ssid);
                        await _thingsService.SyncThingsAndSubscribe();
                        _store.Dispatch(new Next());
                        _store.Dispatch(new UpdateFirmwareComplete());
                    }
                    else if (pairingType == PairingType.Pairing)
                    {
                        // Shows the success screen after 15 seconds, observed on the main thread
                        // because it changes bound properties; other pairing types get no further
                        // step here.
                        Observable.Timer(TimeSpan.FromSeconds(15)).ObserveOn(RxApp.MainThreadScheduler)
                            .Take(1).Subscribe(x =>
                                {
                                    SuccessScreenIsVisible = true;
                                });
                    }
                }
            });

            NextCommand = ReactiveCommand.Create(() =>
            {
                // StartFirmwareUpdate disabled sleep; both commands re-enable it before leaving
                // the screen.
                PreventDeviceFromSleep.EnableSleepMode();

                // Firmware-update mode moves the wizard forward and pairing moves it back a step;
                // UpdateFirmwareComplete follows in either case.
                if (pairingType == PairingType.FirmwareUpdate)
                {
                    _store.Dispatch(new Next());
                    _store.Dispatch(new UpdateFirmwareComplete());
                }
                else
                {
                    _store.Dispatch(new Previous());
                    _store.Dispatch(new UpdateFirmwareComplete());
                }
            });

            CloseModalCommand = ReactiveCommand.Create(() =>
            {
                PreventDeviceFromSleep.EnableSleepMode();
                // Cancels the token given to the update request and to any pending reconnection
                // wait, then reports the cancellation to the store.
                CancelFirmwarePairing();
                analyticsService.TrackEvent(AnalyticsConstants.Pairing.DeviceConnection, AnalyticsConstants.Pairing.DeviceConnectionCancelled);
            });
        }

        public void StartFirmwareUpdate(ModelType modelType)
        {
            // A second call replaces the token source, so later cancellation reaches only the
            // newest request's token.
            _cancellationTokenSource = new CancellationTokenSource();
            var cancellationToken = _cancellationTokenSource.Token;

            PreventDeviceFromSleep.DisableSleepMode();

            // The dispatch is posted to the main thread instead of being made directly from the
            // caller's thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                _store.Dispatch(new UpdateFirmwareRequest(modelType, cancellationToken));
            });
        }

        public void CancelFirmwarePairing()
        {
            // The null-conditional lets this run even if no update was ever started.
            _cancellationTokenSource?.Cancel();
            _store.Dispatch(new UpdateFirmwareCanceled());
        }

        public IDeviceSleepMode PreventDeviceFromSleep
        {
            get { return _preventDeviceFromSleep; }
            set { this.RaiseAndSetIfChanged(ref _preventDeviceFromSleep, value); }
        }

        public VideoStatus CurrentVideoStatus
        {
            get => _currentVideoStatus;
            set
            {
                this.RaiseAndSetIfChanged(ref _currentVideoStatus, value);
                // Only Playing changes visibility; Paused leaves VideoIsVisible as it was.
                if (value == VideoStatus.Playing)
                {
                    VideoIsVisible = true;
                }

            }
        }
        public string UpdateFirmwareTitle
        {
            get { return _updateFirmwareTitle; }
            set { this.RaiseAndSetIfChanged(ref _updateFirmwareTitle, value); }
        }

        public string UpdateFirmwareDesc
        {
            get { return _updateFirmwareDesc; }
            set { this.RaiseAndSetIfChanged(ref _updateFirmwareDesc, value); }
        }

        public bool SuccessScreenIsVisible
        {
            get { return _successScreenIsVisible; }
            set
            {
                // The dependent properties are set before this field, so bindings reacting to
                // SuccessScreenIsVisible see the titles and visibilities already switched. Setting
                // false restores the generic updating title and description, not the
                // product-specific text from the constructor.
                ProgressIsVisible = !value;
                VideoIsVisible = !value;
                CurrentVideoStatus = value ? VideoStatus.Paused : VideoStatus.Playing;
                UpdateFirmwareTitle = value ? firmwareUpdatedSuccessfullyTitle : updatingFirmwareTitle;
                UpdateFirmwareDesc = value ? firmwareUpdatedSuccessfullyDesc : updatingFirmwareDesc;
                this.RaiseAndSetIfChanged(ref _successScreenIsVisible, value);
            }
        }

        public bool ProgressIsVisible
        {
            get { return _progressIsVisible; }
            set { this.RaiseAndSetIfChanged(ref _progressIsVisible, value); }
        }

        public bool VideoIsVisible
        {
            get { return _videoIsVisible; }
            set { this.RaiseAndSetIfChanged(ref _videoIsVisible, value); }
        }

        public string AnimationFileName
        {
            get => _animationFileName;
            set { this.RaiseAndSetIfChanged(ref _animationFileName, value); }
        }

        public ImageSource UpdateFirmwareImage
        {
            get => _updateFirmwareImage;
            set { this.RaiseAndSetIfChanged(ref _updateFirmwareImage, value); }
        }

        public bool ShouldShowClose
        {
            get { return _shouldShowClose; }
            set { this.RaiseAndSetIfChanged(ref _shouldShowClose, value); }
        }

        public ModelType ModelType
        {
            get { return _modelType; }
            set { this.RaiseAndSetIfChanged(ref _modelType, value); }
        }

        public IObservable<string> FirmwareProgressObservable { get; }

        public IObservable<string> FirmwareCompleteObservable { get; }
    }
}
