/*
 * Drives the control screen for one air-care device: it turns device-state and telemetry streams
 * from IThingsService into bindable text, colours, images and banner flags, and turns taps into
 * device updates or store actions. The constructor only builds observables whose Do side effects
 * run while something subscribes to them. CurrentDeviceObservable caches the latest device in
 * _currentConnectedDevice, and the power, command and telemetry logic all read that cache.
 * GetTelemetryRateObservable subscribes the two telemetry streams and returns the periodic
 * telemetry-rate refresher. The caller must subscribe to the device stream, the dismissed-alert
 * stream and the refresher itself. Dispose releases only the two telemetry subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Devices.Updaters;
using Obroria.RobotCore.Models;
using Obroria.Redux;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Redux.Actions.DismissAlert;
using Obroria.Ui;
using Obroria.Ui.Modals;
using Obroria.Ui.ProductControlV2;
using Obroria.Utils;
using DynamicData;
using ReactiveUI;
using Xamarin.Forms;
using System.Linq;

namespace Obroria.ViewModels
{
    /// <summary>
    /// Every bindable property below goes through RaiseAndSetIfChanged, so a change notification is
    /// raised only when the new value differs from the stored one.
    /// </summary>
    public class ProductControlAirCareViewModel : ReactiveObject, IDisposable
    {
        /// <summary>
        /// Period of the repeated telemetry-rate request made while the device is connected: 2.5
        /// minutes, which is 150 seconds between ticks.
        /// </summary>
        public static readonly TimeSpan TELEMETRY_REFRESH_INTERVAL = TimeSpan.FromMinutes(2.5);
        private string _airQualityDescription;

        public string AirQualityDescription
        {
            get => _airQualityDescription;
            set => this.RaiseAndSetIfChanged(ref _airQualityDescription, value);
        }

        private string _airQualityValue;

        public string AirQualityValue
        {
            get => _airQualityValue;
            set => this.RaiseAndSetIfChanged(ref _airQualityValue, value);
        }

        private Color _airQualityValueColor;

        public Color AirQualityValueColor
        {
            get => _airQualityValueColor;
            set => this.RaiseAndSetIfChanged(ref _airQualityValueColor, value);
        }

        private Color _errorBackgroundColor;

        public Color ErrorBackgroundColor
        {
            get => _errorBackgroundColor;
            set => this.RaiseAndSetIfChanged(ref _errorBackgroundColor, value);
        }

        /// <summary>
        /// ORANGE or RED
        /// </summary>
        private Color _warningBackgroundColor;

        public Color WarningBackgroundColor
        {
            get => _warningBackgroundColor;
            set => this.RaiseAndSetIfChanged(ref _warningBackgroundColor, value);
        }

        private bool _powerButtonShadowVisible;

        public bool PowerButtonShadowVisible
        {
            get => _powerButtonShadowVisible;
            set => this.RaiseAndSetIfChanged(ref _powerButtonShadowVisible, value);
        }

        private ImageSource _powerButtonImage;

        public ImageSource PowerButtonImage
        {
            get => _powerButtonImage;
            set => this.RaiseAndSetIfChanged(ref _powerButtonImage, value);
        }

        private string _currentFanSpeed;

        public string CurrentFanSpeed
        {
            get => _currentFanSpeed;
            set => this.RaiseAndSetIfChanged(ref _currentFanSpeed, value);
        }

        private ImageSource _nightModeOnOffImage;

        public ImageSource NightModeOnOffImage
        {
            get => _nightModeOnOffImage;
            set => this.RaiseAndSetIfChanged(ref _nightModeOnOffImage, value);
        }

        private Color _nightModeButtonColor;

        public Color NightModeButtonColor
        {
            get => _nightModeButtonColor;
            set => this.RaiseAndSetIfChanged(ref _nightModeButtonColor, value);
        }

        private bool _showControls;

        public bool ShowControls
        {
            get => _showControls;
            set => this.RaiseAndSetIfChanged(ref _showControls, value);
        }

        private bool _hasError;

        public bool HasError
        {
            get => _hasError;
            set => this.RaiseAndSetIfChanged(ref _hasError, value);
        }

        private bool _hasWarning;

        public bool HasWarning
        {
            get => _hasWarning;
            set => this.RaiseAndSetIfChanged(ref _hasWarning, value);
        }

        private string _errorMessage;

        public string ErrorMessage
        {
            get => _errorMessage;
            set => this.RaiseAndSetIfChanged(ref _errorMessage, value);
        }

        private string _warningMessage;

        public string WarningMessage
        {
            get => _warningMessage;
            set => this.RaiseAndSetIfChanged(ref _warningMessage, value);
        }

        private string _mqttDisconnectedTitle;

        public string MqttDisconnectedTitle
        {
            get => _mqttDisconnectedTitle;
            set => this.RaiseAndSetIfChanged(ref _mqttDisconnectedTitle, value);
        }

        private bool _showNotConnectedToMqttMsg;

        public bool ShowNotConnectedToMqttMsg
        {
            get => _showNotConnectedToMqttMsg;
            set => this.RaiseAndSetIfChanged(ref _showNotConnectedToMqttMsg, value);
        }

        /// <summary>
        /// Latest non-null device snapshot from CurrentDeviceObservable, and null until the first
        /// one arrives. FanSpeedCommand and ErrorTappedCommand read its members directly, so they
        /// expect a device to have been received first.
        /// </summary>
        private AirCareConnectedDevice _currentConnectedDevice;

        public IObservable<AirCareConnectedDevice> CurrentDeviceObservable { get; set; }

        public IObservable<AirCareTelemetry> CurrentPmObservable { get; set; }

        public IObservable<AirCareTelemetry> CurrentVocObservable { get; set; }

        /// <summary>
        /// Created lazily, only once, by GetTelemetryRateObservable; later calls return the same
        /// instance.
        /// </summary>
        public IObservable<long> TelemetryUpdateRateRefresher { get; set; }

        public readonly ReactiveCommand<Unit, Unit> PowerToggleCommand;

        public readonly ReactiveCommand<Unit, Unit> NightModeToggleCommand;

        public readonly ReactiveCommand<Unit, Unit> FanSpeedCommand;

        public readonly ReactiveCommand<Unit, Unit> ErrorTappedCommand;

        public readonly ReactiveCommand<Unit, Unit> WarningTappedCommand;

        public readonly ReactiveCommand<Unit, Unit> DismissWarningBannerCommand;

        public IObservable<bool> IsCarbonFilterAlertDismissedObservable { get; }

        public IDisposable CurrentVocDisposable { get; set; }

        public IDisposable CurrentPmDisposable { get; set; }

        /// <summary>
        /// Starts as false and replays its latest value to each new subscriber.
        /// WarningTappedCommand pushes true, and no code in this class sets it back to false.
        /// </summary>
        public BehaviorSubject<bool> GoToMaintenanceTab { get; }

        private bool _devicePoweredOn;

        /// <summary>
        /// The setter rewrites the button visuals on every assignment, even when the value is
        /// unchanged. The "on" look also requires the cached device to report IsConnected, so a
        /// powered device that is disconnected still shows as off, with its controls hidden and its
        /// reading cleared.
        /// </summary>
        private bool DevicePoweredOn
        {
            get => _devicePoweredOn;
            set
            {
                _devicePoweredOn = value;
                if (_devicePoweredOn && _currentConnectedDevice?.IsConnected == true)
                {
                    PowerButtonImage = ImageSource.FromFile("icon_button_poweron");
                    PowerButtonShadowVisible = true;
                    ShowControls = true;
                }
                else
                {
                    PowerButtonImage = ImageSource.FromFile("icon_button_poweroff");
                    PowerButtonShadowVisible = false;
                    UpdateAirQualityReading(null, null);
                    ShowControls = false;
                }
            }
        }

        /// <summary>
        /// Local copy of the display intensity; Off means night mode. The device stream overwrites
        /// it through UpdateNightModeDisplay, and ToggleNightMode flips it before the value is sent
        /// to the device.
        /// </summary>
        private DisplayIntensity _displayIntensity;

        private readonly IStringProvider _stringProvider;
        private readonly IThingsService _thingsService;
        private readonly IModalPresenter _modalPresenter;
        private readonly IAircareDeviceUpdater _deviceUpdater;
        private readonly IAppStore _store;

        /// <summary>
        /// Separate one-second gates, so a power tap does not block a night-mode tap and the
        /// reverse.
        /// </summary>
        private Throttle _throttlePowerToggle;
        private Throttle _throttleNightMode;
        private readonly IProductController _productController;
        /// <summary>
        /// Mirrors the store's critical-filter dismissal flag, but only while
        /// IsCarbonFilterAlertDismissedObservable is subscribed; otherwise it stays false.
        /// </summary>
        private bool _isCarbonFilterCriticalAlertDismissed;
        /// <summary>
        /// Records which carbon-filter banner was last shown, so that DismissWarning knows what to
        /// persist.
        /// </summary>
        private DeviceAlertType currentWarningType;

        public ProductControlAirCareViewModel(IAppStore store,
                                              IStringProvider stringProvider,
                                              IThingsService thingsService,
                                              IObroriaApi obroriaApi,
                                              IProductController productController,
                                              IAircareDeviceUpdater deviceUpdater,
                                              IModalPresenter modalPresenter,
                                              IStringNameForModelType stringNameForModelType)
        {
            _modalPresenter = modalPresenter;
            _deviceUpdater = deviceUpdater;
            _stringProvider = stringProvider;

            _productController = productController;
            _store = store;
            _thingsService = thingsService;

            // Runs after the fields above are assigned and while no device is cached, so the
            // setter takes the off branch: power-off image, hidden controls and a "- - -" reading.
            DevicePoweredOn = false;
            _throttlePowerToggle = new Throttle(TimeSpan.FromSeconds(1));
            _throttleNightMode = new Throttle(TimeSpan.FromSeconds(1));

            // Tab in which the user gets sent when he/she taps on "More info" from the Warning banner
            GoToMaintenanceTab = new BehaviorSubject<bool>(false);

            // When the throttle is open, this closes it, flips the local power state and sends the
            // new state to the device. Taps while the throttle reports closed are only logged.
            PowerToggleCommand = ReactiveCommand.Create(() =>
            {
                if (_throttlePowerToggle.IsThrottleOpen())
                {
                    _throttlePowerToggle.CloseThrottle();

                    // Flipped before the updater call so that the UI changes at once; the next
                    // device update overwrites it with the PoweredOn value the device reports.
                    DevicePoweredOn = !DevicePoweredOn;

                    _deviceUpdater.UpdatePowerState(productController.thingName, DevicePoweredOn);
                } else {
                    StructuredLogging.StructuredLogger.Info("Throttle is closed, can't toggle power yet");
                }
            });

            NightModeToggleCommand = ReactiveCommand.Create(() =>
            {
                if (_throttleNightMode.IsThrottleOpen())
                {
                    _throttleNightMode.CloseThrottle();

                    // ToggleNightMode changes _displayIntensity first, so the call below sends the
                    // new intensity, not the old one.
                    ToggleNightMode();
                    _deviceUpdater.UpdateDisplayIntensity(productController.thingName, _displayIntensity);
                } else {
                    StructuredLogging.StructuredLogger.Info("Throttle is closed, can't toggle night mode yet");
                }
            });

            FanSpeedCommand = ReactiveCommand.Create(() =>
            {
                // Sends the cached fan level along with the thing name so the fan settings can
                // open at the current speed.
                store.Dispatch(new ShowAirCareFanSettings(productController.thingName, _currentConnectedDevice.FanPowerLevel));
            });

            ErrorTappedCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // The modal key joins model and code with a dot; for example, model "A" and code
                // "7" give "A.7". The title and body are looked up with the same pair.
                var modalOptions = new ModalOptions {
                    ModalKey = _currentConnectedDevice.BaseModelNumber + "." + _currentConnectedDevice.ErrorCode,
                    TitleToken = _stringProvider.GetErrorCodeTitleText(_currentConnectedDevice.BaseModelNumber, _currentConnectedDevice.ErrorCode),
                    BodyToken = _stringProvider.GetErrorCodeMessage(_currentConnectedDevice.BaseModelNumber, _currentConnectedDevice.ErrorCode),
                    OptionsTokens = new[] { "ok_button" },
                    ModalIcon = "icon_warning_critical"
                };

                await _modalPresenter.PresentMultiOptionModal(modalOptions);
            });

            // When user taps on the "More info" on the warning banner, we signal that the Maintenance tab
            // should be selected when the Maintenance screen appears.
            WarningTappedCommand = ReactiveCommand.Create(() =>
            {
                GoToMaintenanceTab.OnNext(true);
            });

            DismissWarningBannerCommand = ReactiveCommand.Create(() =>
            {
                // DismissWarning runs first because it uses currentWarningType to persist the
                // dismissal, which the next device update reads back. Hiding the banner here only
                // lasts until that next update runs the checks again.
                DismissWarning();
                HasWarning = false;
            });

            ShowControls = false;

            // The Do only copies the flag into _isCarbonFilterCriticalAlertDismissed; the
            // critical-banner check uses that copy.
            IsCarbonFilterAlertDismissedObservable = _store.Observe(Projections.IsCarbonFilterCriticalAlertDismissed)
                                                            .Do((isDismissed) => _isCarbonFilterCriticalAlertDismissed = isDismissed);

            // Under Do, the async lambda runs as async void, so the stream moves on at the first
            // await. Everything after GetConsumableUsageForThing runs when that call completes and
            // reads _currentConnectedDevice as it is at that moment.
            CurrentDeviceObservable = thingsService
                .ThingObservable<AirCareConnectedDevice>(productController.thingName)
                .Do(async device =>
                {
                    if (device != null)
                    {
                        // Evaluated before the cache is overwritten, because it compares the
                        // previous device with the new one. A first device that is already
                        // connected also counts as a reconnection.
                        UpdateTelemetryRateIfReconnected(_currentConnectedDevice == null || !_currentConnectedDevice.IsConnected, device.IsConnected);
                        _currentConnectedDevice = device;

                        // Get consumable filter usage percent
                        Dictionary<string, DeviceUsage> usage = null;
                        try
                        {
                            // On failure, usage stays null and the carbon-filter checks below are
                            // skipped, but the error, power, fan and MQTT updates still run.
                            usage = await obroriaApi.GetConsumableUsageForThing(device.ThingName);
                        }
                        catch (Exception e)
                        {
                            // Don't pop a modal when we have a problem getting consumable usage,
                            // it's a non-critical call. If the user navigates to the Maintenance screen,
                            // they'll be alerted.
                            StructuredLogging.StructuredLogger.Error($"Failed to get usage information for AirCare : {e}");
                        }

                        // Reset Warning banner
                        HasWarning = false;

                        // Get Low Carbon Filter Status
                        var productPreferences = _thingsService.GetThingAlertPreferences(device.ThingName);
                        // Defaults to not muted. TryGetValue leaves temp false when no FilterLow
                        // entry exists.
                        var filterLowMuted = false;
                        if (productPreferences != null)
                        {
                            var temp = false;
                            productPreferences?.ProductAlertPreferences.TryGetValue(DeviceAlertType.FilterLow, out temp);
                            filterLowMuted = temp;
                        }

                        // Check if carbon filter critically low
                        if (usage?.ContainsKey("carbonFilter") == true)
                        {
                            var decimalCarbonUsage = usage["carbonFilter"].Percent;

                            // Thresholds on Percent, for example: 3 with low alerts not muted
                            // gives the orange low banner; 0.5 not dismissed gives the red
                            // critical banner; 40 with either suppression set re-enables both. A
                            // value of exactly 5 matches no branch. The critical check ignores the
                            // FilterLow mute, and the low check ignores the critical dismissal.
                            if (decimalCarbonUsage >= 1 && decimalCarbonUsage < 5 && !filterLowMuted) // Low Carbon Filter if filter usage is at least 1 and below 5 and is not muted
                            {
                                currentWarningType = DeviceAlertType.FilterLow;
                                HasWarning = true;
                                WarningMessage = _stringProvider.GetString("pc_banner_alert_carbonFilter_low");
                                WarningBackgroundColor = ObroriaColor.AlertOrange;
                            }
                            else if (decimalCarbonUsage < 1 && !_isCarbonFilterCriticalAlertDismissed) // Critical Carbon Filter if filter usage is below 1
                            {
                                currentWarningType = DeviceAlertType.FilterCritical;
                                HasWarning = true;
                                WarningMessage = _stringProvider.GetString("pc_banner_alert_carbonFilter_critical");
                                WarningBackgroundColor = ObroriaColor.Red;
                            }
                            else if (decimalCarbonUsage > 5 && (_isCarbonFilterCriticalAlertDismissed || filterLowMuted)) // Carbon Filter is replaced re-enable everything and set banner to be shown again 
                            {
                                // Clears both suppressions once the filter reads above 5, so that
                                // a later drop shows banners again.
                                RenableWarnings();
                            }
                        }

                        // Update Error State
                        if (_currentConnectedDevice.HasError())
                        {
                            // The banner text is looked up by base model number and error code,
                            // the same pair ErrorTappedCommand uses for its modal.
                            HasError = true;
                            ErrorMessage = _stringProvider.GetErrorCodeBannerText(_currentConnectedDevice.BaseModelNumber, _currentConnectedDevice.ErrorCode);
                            ErrorBackgroundColor = ObroriaColor.Red;
                        }
                        else
                        {
                            HasError = false;
                        }

                        // Update PowerBtnState
                        DevicePoweredOn = _currentConnectedDevice.PoweredOn;

                        // Update NightMode
                        UpdateNightModeDisplay(_currentConnectedDevice.DisplayBrightness);

                        // Update FanSpeed
                        UpdateFanSpeedDisplay(_currentConnectedDevice.FanPowerLevel);

                        // Update MQTT not connected state
                        ShowNotConnectedToMqttMsg = _currentConnectedDevice.ConnectingToMqtt || !_currentConnectedDevice.IsConnected;

                        // Update MQTT not connected Copy from productName to Connecting... 
                        StringNameForModelType.StringName localization_token = _currentConnectedDevice.ConnectingToMqtt ? StringNameForModelType.StringName.Connecting : StringNameForModelType.StringName.NotConnected;
                        // Shows "Connecting" while an MQTT connection is in progress and "Not
                        // connected" otherwise. The product-specific text is always fetched for
                        // ModelType.Air320.
                        MqttDisconnectedTitle = stringNameForModelType.GetProductSpecificTextForModelType(localization_token, ModelType.Air320);
                    }
                });

            // Both this stream and CurrentVocObservable subscribe to the same telemetry source and
            // write the same properties, so the reading shown comes from whichever handler ran
            // last.
            CurrentPmObservable = thingsService
                .AircareTelemetryObservable(productController.thingName)
                .Do(message =>
                {
                    // Readings are ignored while the device is disconnected or off; in that case
                    // the DevicePoweredOn setter has already shown "- - -".
                    if (_currentConnectedDevice?.IsConnected == true && _currentConnectedDevice?.PoweredOn == true)
                    {
                        UpdateAirQualityReading(message.PmLevel, AirQualityValueColor);
                    }
                });

            CurrentVocObservable = thingsService
                .AircareTelemetryObservable(productController.thingName)
                .Do(message =>
                {
                    if (_currentConnectedDevice?.IsConnected == true && _currentConnectedDevice?.PoweredOn == true)
                    {
                        // If VocLevel is a floating-point value, Convert.ToInt32 rounds half to
                        // even: 2.5 becomes 2 and 3.5 becomes 4.
                        var roundedVocValue = Convert.ToInt32(message.VocLevel);
                        UpdateAirQualityReading(roundedVocValue, AirQualityValueColor);
                    }
                });
        }

        /// <summary>
        /// Requests the faster rate only on a change from not connected to connected, not on every
        /// device update.
        /// </summary>
        private void UpdateTelemetryRateIfReconnected(bool wasNotConnected, bool isCurrentlyConnected)
        {
            if (wasNotConnected && isCurrentlyConnected)
            {
                UpdateTelemetryRefreshRate();
            }
        }

        /// <summary>
        /// Each call subscribes the VOC and PM streams anew and replaces the stored disposables, so
        /// Dispose releases only the most recent pair. The interval is returned unsubscribed, and
        /// the caller owns its subscription.
        /// </summary>
        public IObservable<long> GetTelemetryRateObservable(IScheduler scheduler = null)
        {
            if (TelemetryUpdateRateRefresher == null)
            {
                // With no scheduler passed, ticks run on RxApp.TaskpoolScheduler, so the Do body
                // runs off the UI thread.
                TelemetryUpdateRateRefresher = Observable.Interval(TELEMETRY_REFRESH_INTERVAL, scheduler ?? RxApp.TaskpoolScheduler).Do((value) =>
                {
                    // A null cached device counts as not connected, so ticks before the first
                    // device update send nothing.
                    if (_currentConnectedDevice?.IsConnected ?? false) UpdateTelemetryRefreshRate();
                });
            }

            CurrentVocDisposable = CurrentVocObservable.Subscribe();
            CurrentPmDisposable = CurrentPmObservable.Subscribe();

            return TelemetryUpdateRateRefresher;
        }

        private void UpdateTelemetryRefreshRate()
        {
            // Asks the device for telemetry every 5 seconds. The request is sent on each
            // reconnection and again on every 150-second tick while connected.
            _deviceUpdater.UpdateTelemetryRate(_productController.thingName, TimeSpan.FromSeconds(5));
        }

        private bool IsNightModeEnabled(DisplayIntensity displayIntensity)
        {
            // Only Off counts as night mode; Auto and every other intensity count as day.
            return displayIntensity == DisplayIntensity.Off;
        }

        private void ToggleNightMode()
        {
            // Technically, night "mode" means the display is off
            if (IsNightModeEnabled(_displayIntensity))
            {
                // Leaving night mode always restores Auto, not whatever intensity the device had
                // before.
                _displayIntensity = DisplayIntensity.Auto;
            } else
            {
                _displayIntensity = DisplayIntensity.Off;
            }

            UpdateNightModeDisplay(_displayIntensity);
        }

        private void UpdateNightModeDisplay(DisplayIntensity displayIntensity)
        {
            if (IsNightModeEnabled(displayIntensity))
            {
                NightModeButtonColor = ObroriaColor.DarkSkyBlue;
                NightModeOnOffImage = ImageSource.FromFile("icon_white_nightmode_on");
            }
            else
            {
                NightModeButtonColor = ObroriaColor.TranslucentDarkSkyBlue;
                NightModeOnOffImage = ImageSource.FromFile("icon_white_nightmode_off");
            }
            // Stores the value, so an intensity reported by the device replaces the local toggle
            // state.
            _displayIntensity = displayIntensity;
        }

        private void UpdateFanSpeedDisplay(AirFanPowerLevel fanPowerLevel)
        {
            // A level not listed here leaves CurrentFanSpeed showing its previous value.
            switch (fanPowerLevel)
            {
                case AirFanPowerLevel.Auto:
                    CurrentFanSpeed = "A";
                    break;
                case AirFanPowerLevel.Level_One:
                    CurrentFanSpeed = "1";
                    break;
                case AirFanPowerLevel.Level_Two:
                    CurrentFanSpeed = "2";
                    break;
                case AirFanPowerLevel.Level_Three:
                    CurrentFanSpeed = "3";
                    break;
                case AirFanPowerLevel.Level_Four:
                    CurrentFanSpeed = "4";
                    break;
                case AirFanPowerLevel.Level_Five:
                    CurrentFanSpeed = "5";
                    break;
                case AirFanPowerLevel.Level_Six:
                    CurrentFanSpeed = "6";
                    break;
            }
        }

        private void UpdateAirQualityReading(int? newAirQualityReading, Color? currentAirQualityColor)
        {
            if (newAirQualityReading != null)
            {
                // The current colour is passed together with the new reading;
                // GetColorForAirQuality decides how to use it.
                AirQualityValueColor = Aircare280GraphingUtils.GetColorForAirQuality(newAirQualityReading, currentAirQualityColor);
                // "D3" pads to at least three digits: 7 gives "007", 42 gives "042" and 1234 gives
                // "1234".
                AirQualityValue = newAirQualityReading.Value.ToString("D3");

                // The description is derived from the chosen colour: any colour other than the
                // good or moderate constant is described as poor.
                if (AirQualityValueColor == Aircare280GraphingUtils.GOOD_AIR_QUALITY_COLOR)
                {
                    AirQualityDescription = _stringProvider.GetString("good_text").ToUpper();
                }
                else if (AirQualityValueColor == Aircare280GraphingUtils.MODERATE_AIR_QUALITY_COLOR)
                {
                    AirQualityDescription = _stringProvider.GetString("moderate_text").ToUpper();
                }
                else
                {
                    AirQualityDescription = _stringProvider.GetString("poor_text").ToUpper();
                }
            }
            else // no air quality reading available, for example the device is powered off
            {
                // Resetting to the good colour means the next reading is passed the good colour as
                // its current colour.
                AirQualityValue = "- - -";
                AirQualityValueColor = Aircare280GraphingUtils.GOOD_AIR_QUALITY_COLOR;
                AirQualityDescription = string.Empty;
            }
        }

        /// <summary>
        /// Only FilterCritical and FilterLow are handled; any other type persists nothing. The
        /// critical dismissal goes to the store and returns through
        /// IsCarbonFilterAlertDismissedObservable. The low dismissal is saved as a thing preference
        /// and read back by GetThingAlertPreferences on the next device update.
        /// </summary>
        private void DismissWarning()
        {
            // Dispatch to Redux to dismiss alert in maintenance screen
            switch (currentWarningType)
            {
                case DeviceAlertType.FilterCritical:
                    _store.Dispatch(new FilterCriticalAirCareStatus(true));
                    break;
                case DeviceAlertType.FilterLow:
                    var preferences = new ThingAlertPreferences
                    {
                        ThingName = _productController.thingName,
                        ProductAlertPreferences = new Dictionary<DeviceAlertType, bool>
                        {
                            [DeviceAlertType.FilterLow] = true
                        }
                    };
                    _thingsService.SaveThingAlertPreferences(preferences);
                    break;
            }
        }

        private void RenableWarnings()
        {
            // Clears the store's critical dismissal and saves FilterLow as not muted, undoing both
            // paths used by DismissWarning.
            _store.Dispatch(new FilterCriticalAirCareStatus(false));

            var preferences = new ThingAlertPreferences
            {
                ThingName = _productController.thingName,
                ProductAlertPreferences = new Dictionary<DeviceAlertType, bool>
                {
                    [DeviceAlertType.FilterLow] = false
                }
            };
            _thingsService.SaveThingAlertPreferences(preferences);
        }

        /// <summary>
        /// Returns 0.5 when there is an error and 1 otherwise.
        /// </summary>
        public double Opacity(bool hasError) => hasError ? 0.5 : 1;

        /// <summary>
        /// Subscriptions to CurrentDeviceObservable, IsCarbonFilterAlertDismissedObservable and
        /// TelemetryUpdateRateRefresher belong to whoever made them and are not released here.
        /// </summary>
        public void Dispose()
        {
            CurrentVocDisposable?.Dispose();
            CurrentPmDisposable?.Dispose();
        }
    }
}
