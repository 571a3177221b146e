/*
 * Backs the control screen for one air purifier, identified by the product controller's thing
 * name. It turns device state, telemetry and consumable usage into bindable properties, and sends
 * user commands through the device updater. Device updates come from the things service observable
 * and set the power, night-mode, fan, error, warning and connection banner properties. Telemetry
 * updates set the air-quality visuals only while the device is connected and powered on. Power and
 * night-mode taps pass through one-second throttles, and night-mode and fan changes open a
 * five-second optimistic window during which device updates leave those controls alone. The
 * exposed observables do their work in Do side effects, so they act only while subscribed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using StructuredLogging;
using ReactiveUI;
using System.Reactive;
using Obroria.Utils;
using System.Threading.Tasks;
using System.Threading;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Obroria.RobotCore.Content;
using Obroria.Redux;
using System.Reactive.Concurrency;
using Obroria.Redux.Actions.DismissAlert;
using Obroria.RobotCore.Devices;
using Obroria.VeldeNex;
using Obroria.Redux.Actions.SelectDevice;
using Obroria.Redux.Actions.FetchConsumableUsage;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices.Updaters;
using XFuture = System.Threading.Tasks;
using Obroria.Ui.ProductControlV2;
using Unit = System.Reactive.Unit;
using Obroria.RobotCore.Api;
using Obroria.Ui.Modals;
using Obroria.Internationalization;
using static StructuredLogging.StructuredLog;

namespace Obroria.ViewModels {
	public class ProductControlAirCare280ViewModel : ReactiveObject {

		// Constants

		public static readonly Color POOR_AIR_QUALITY_COLOR = ObroriaColor.RedGradientStart;
		public static readonly Color MODERATE_AIR_QUALITY_COLOR = ObroriaColor.WarnYellow;
		public static readonly Color GOOD_AIR_QUALITY_COLOR = ObroriaColor.PaleSkyBlue;
		/// <summary>
		/// Period of the timer built in GetTelemetryRateObservable; each tick re-requests the
		/// telemetry rate while the device is connected.
		/// </summary>
		private readonly TimeSpan TELEMETRY_REFRESH_INTERVAL = TimeSpan.FromMinutes(2.5);
		/// <summary>
		/// Fan mode count published to the view on every device update that falls outside the
		/// optimistic window.
		/// </summary>
		private const int NUMBER_OF_FAN_MODES = 5;
		/// <summary>
		/// Length of the optimistic window in seconds, and also the telemetry interval in seconds
		/// that UpdateTelemetryRefreshRate requests.
		/// </summary>
		private const int SECONDS_FOR_OPTIMISTIC_RESPONSE = 5;

		// Private Properties

		private string _vocLevelDescription;
		private Color _vocLevelColor;
		private Color _errorBackgroundColor;
		private Color _warningBackgroundColor;
		private bool _powerButtonShadowVisible;
		private ImageSource _powerButtonImage;
		private ImageSource _nightModeOnOffImage;
		private bool _dimControls;
		private bool _hasError;
		private bool _hasWarning;
		private string _errorMessage;
		private string _warningMessage;
		private string _mqttDisconnectedTitle;
		private bool _showNotConnectedToMqttMsg;
		private AirFanPowerLevel _desiredFanMode;
		private VocLevel _vocLevel;
		private int _numberOfFanModes;
		private ImageSource _backgroundImage;
		private ImageSource _controlBarIcon;
		/// <summary>
		/// Latest device state from CurrentDeviceObservable; it is null until the first emission
		/// and is read by the power setter, the telemetry filter, the error modal and the telemetry
		/// timer.
		/// </summary>
		private AirCareConnectedDevice _currentConnectedDevice;

		// Commands

		public ReactiveCommand<Unit, Unit> PowerToggleCommand;
		public ReactiveCommand<Unit, Unit> NightModeToggleCommand;
		public ReactiveCommand<Unit, Unit> ErrorTappedCommand;
		public ReactiveCommand<Unit, Unit> WarningTappedCommand;
		public ReactiveCommand<Unit, Unit> DismissWarningBannerCommand;
		/// <summary>
		/// Controls the current optimistic window; OptimisticDelay cancels it and replaces it on
		/// each call.
		/// </summary>
		CancellationTokenSource optimisticCancellationTokenSource;

		// Public Properties

		public string VocLevelDescription {
			get {
				return _vocLevelDescription;
			}
			set {
				this.RaiseAndSetIfChanged(ref _vocLevelDescription, value);
			}
		}

		public Color VocLevelColor {
			get {
				return _vocLevelColor;
			}

			set {
				this.RaiseAndSetIfChanged(ref _vocLevelColor, value);
			}
		}

		public Color ErrorBackgroundColor {
			get {
				return _errorBackgroundColor;
			}

			set {
				this.RaiseAndSetIfChanged(ref _errorBackgroundColor, value);
			}
		}

		public Color WarningBackgroundColor {
			get {
				return _warningBackgroundColor;
			}

			set {
				this.RaiseAndSetIfChanged(ref _warningBackgroundColor, value);
			}
		}
		private bool _devicePoweredOn;

		public bool PowerButtonShadowVisible {
			get {
				return _powerButtonShadowVisible;
			}

			set {
				this.RaiseAndSetIfChanged(ref _powerButtonShadowVisible, value);
			}
		}

		public ImageSource PowerButtonImage {
			get {
				return _powerButtonImage;
			}

			set {
				this.RaiseAndSetIfChanged(ref _powerButtonImage, value);
			}
		}

		public ImageSource NightModeImage {
			get {
				return _nightModeOnOffImage;
			}

			set {
				this.RaiseAndSetIfChanged(ref _nightModeOnOffImage, value);
			}
		}

		public bool DimControls {
			get {
				return _dimControls;
			}

			set {
				this.RaiseAndSetIfChanged(ref _dimControls, value);
			}
		}

		public bool HasError {
			get {
				return _hasError;
			}

			set {
				this.RaiseAndSetIfChanged(ref _hasError, value);
			}
		}

		public bool HasWarning {
			get {
				return _hasWarning;
			}

			set {
				this.RaiseAndSetIfChanged(ref _hasWarning, value);
			}
		}

		public string ErrorMessage {
			get {
				return _errorMessage;
			}

			set {
				this.RaiseAndSetIfChanged(ref _errorMessage, value);
			}
		}

		public string WarningMessage {
			get {
				return _warningMessage;
			}

			set {
				this.RaiseAndSetIfChanged(ref _warningMessage, value);
			}
		}

		public string MqttDisconnectedTitle {
			get {
				return _mqttDisconnectedTitle;
			}

			set {
				this.RaiseAndSetIfChanged(ref _mqttDisconnectedTitle, value);
			}
		}

		public bool ShowNotConnectedToMqttMsg {
			get {
				return _showNotConnectedToMqttMsg;
			}

			set {
				this.RaiseAndSetIfChanged(ref _showNotConnectedToMqttMsg, value);
			}
		}

		public AirFanPowerLevel DesiredFanMode {
			get {
				return _desiredFanMode;
			}
			set {
				this.RaiseAndSetIfChanged(ref _desiredFanMode, value);
			}
		}

		public VocLevel VocLevel {
			get {
				return _vocLevel;
			}

			set {
				this.RaiseAndSetIfChanged(ref _vocLevel, value);
			}
		}

		public int NumberOfFanModes {
			get {
				return _numberOfFanModes;
			}

			set {
				this.RaiseAndSetIfChanged(ref _numberOfFanModes, value);
			}
		}

		public ImageSource BackgroundImage {
			get {
				return _backgroundImage;
			}

			set {
				this.RaiseAndSetIfChanged(ref _backgroundImage, value);
			}
		}

		public ImageSource ControlBarIcon {
			get {
				return _controlBarIcon;
			}

			set {
				this.RaiseAndSetIfChanged(ref _controlBarIcon, value);
			}
		}


		/// <summary>
		/// Emits device state and, through its Do handler, refreshes all device-driven properties;
		/// the handler runs only while subscribed, once per subscriber.
		/// </summary>
		public IObservable<AirCareConnectedDevice> CurrentDeviceObservable { get; set; }
		public IObservable<AirCareTelemetry> CurrentTelemetryObservable { get; set; }
		public IObservable<long> TelemetryUpdateRateRefresher { get; set; }
		/// <summary>
		/// Keeps _isCarbonFilterCriticalAlertDismissed in step with the store, but only while
		/// subscribed; without a subscriber the flag stays false.
		/// </summary>
		public IObservable<bool> IsCarbonFilterAlertDismissedObservable { get; }
		/// <summary>
		/// Starts as false; a tap on the warning banner pushes true so the view can switch to
		/// maintenance.
		/// </summary>
		public BehaviorSubject<bool> GoToMaintenanceTab { get; }
		// Private Fields

		// Service Injection
		private readonly IStringProvider _stringProvider;
		private readonly IThingsService _thingsService;
		private readonly IModalPresenter _modalPresenter;
		private readonly IAircareDeviceUpdater _deviceUpdater;
		private readonly IAppStore _store;

		// Utility Fields
		private Throttle _throttlePowerToggle;
		private Throttle _throttleNightMode;
		private readonly IProductController _productController;
		/// <summary>
		/// Last known display intensity, set from device reports and by ToggleNightMode; the next
		/// night-mode toggle starts from this value.
		/// </summary>
		private DisplayIntensity _displayIntensity;
		/// <summary>
		/// Setting this also updates the power button and the control dimming. The device shows as
		/// on only when it is also connected, and any off state clears the air-quality visuals
		/// through UpdateVocLevel(null).
		/// </summary>
		private bool DevicePoweredOn {
			get => _devicePoweredOn;
			set {
				_devicePoweredOn = value;
				if (_devicePoweredOn && _currentConnectedDevice?.IsConnected == true) {
					PowerButtonImage = ImageSource.FromFile("icon_button_poweron");
					PowerButtonShadowVisible = true;
					DimControls = false;
				} else {
					PowerButtonImage = ImageSource.FromFile("icon_button_poweroff");
					PowerButtonShadowVisible = false;
					UpdateVocLevel(null);
					DimControls = true;
				}
			}
		}

		private bool _isCarbonFilterCriticalAlertDismissed = false;
		/// <summary>
		/// Which banner is showing, so DismissWarning knows whether to record a store dismissal or
		/// a saved preference.
		/// </summary>
		private DeviceAlertType currentWarningType;
		/// <summary>
		/// True during an optimistic window; device updates then skip the power, night-mode and fan
		/// properties.
		/// </summary>
		private bool isWaitingForOptimisticResponse = false;

		public ProductControlAirCare280ViewModel(
			IAppStore store,
			IStringProvider stringProvider,
			IThingsService thingsService,
			IObroriaApi obroriaApi,
			IProductController productController,
			IAircareDeviceUpdater deviceUpdater,
			IModalPresenter modalPresenter,
			IStringNameForModelType stringNameForModelType
		)
		{
			_modalPresenter = modalPresenter;
			_deviceUpdater = deviceUpdater;
			_stringProvider = stringProvider;
			_productController = productController;
			_store = store;
			_thingsService = thingsService;
			// Runs the setter so the power button starts in its off look, with dimmed controls and
			// cleared air-quality visuals.
			DevicePoweredOn = false;

			_throttlePowerToggle = new Throttle(TimeSpan.FromSeconds(1));
			_throttleNightMode = new Throttle(TimeSpan.FromSeconds(1));
			GoToMaintenanceTab = new BehaviorSubject<bool>(false);

			// Flips power locally first so the button reacts at once. This opens no optimistic
			// window, so the next device update sets power from what the device reports.
			PowerToggleCommand = ReactiveCommand.Create(() => {
				if (_throttlePowerToggle.IsThrottleOpen()) {
					_throttlePowerToggle.CloseThrottle();
					DevicePoweredOn = !DevicePoweredOn;
					_deviceUpdater.UpdatePowerState(productController.thingName, DevicePoweredOn);
				} else {
					StructuredLogger.Info("Throttle is closed, can't toggle power yet");
				}
			});

			// Advances the intensity cycle locally and sends it, then holds off device updates for
			// five seconds so a stale report does not undo the change.
			NightModeToggleCommand = ReactiveCommand.Create(() => {
				if (_throttleNightMode.IsThrottleOpen()) {
					_throttleNightMode.CloseThrottle();
					ToggleNightMode();
					_deviceUpdater.UpdateDisplayIntensity(productController.thingName, _displayIntensity);
					OptimisticDelay(SECONDS_FOR_OPTIMISTIC_RESPONSE);
				} else {
					StructuredLogger.Info("Throttle is closed, can't toggle night mode yet");
				}
			});

			// Builds the modal from the latest device's base model number and error code; the
			// modal key joins the two with a dot.
			ErrorTappedCommand = ReactiveCommand.CreateFromTask(async () => {
				var modalOptions = new ModalOptions {
					ModalKey = $"{_currentConnectedDevice.BaseModelNumber}.{_currentConnectedDevice.ErrorCode}",
					TitleToken = _stringProvider.GetErrorCodeTitleText(_currentConnectedDevice.BaseModelNumber, _currentConnectedDevice.ErrorCode),
					BodyToken = _stringProvider.GetErrorCodeMessage(_currentConnectedDevice.BaseModelNumber, _currentConnectedDevice.ErrorCode),
					OptionsTokens = new[] { "ok_button" },
					ModalIcon = "icon_warning_critical",
				};
				await _modalPresenter.PresentMultiOptionModal(modalOptions);
			});

			WarningTappedCommand = ReactiveCommand.Create(() => {
				GoToMaintenanceTab.OnNext(true);
			});

			// Records the dismissal before hiding the banner; the next device update recomputes
			// HasWarning from usage and the saved choice.
			DismissWarningBannerCommand = ReactiveCommand.Create(() => {
				DismissWarning();
				HasWarning = false;
			});

			DimControls = true;
			IsCarbonFilterAlertDismissedObservable = store.Observe<bool>(Projections.IsCarbonFilterCriticalAlertDismissed).Do(isDismissed => _isCarbonFilterCriticalAlertDismissed = isDismissed);

			CurrentDeviceObservable = thingsService.ThingObservable<AirCareConnectedDevice>(this._productController.thingName).Do(async device => {
				// This must run before the field is overwritten. A null previous device counts as
				// disconnected, so the first connected device, or a reconnect, requests a faster
				// telemetry rate.
				UpdateTelemetryRateIfReconnected(_currentConnectedDevice?.IsConnected != true, device.IsConnected);
				_currentConnectedDevice = device;
				// Do does not await this async handler, so everything after the usage request runs
				// once that request returns.
				Dictionary<string, DeviceUsage> usageForDevice = null;
				// A failed usage request leaves usageForDevice null, which skips the carbon filter
				// checks, so the banner stays hidden after the reset below.
				try {
					usageForDevice = await obroriaApi.GetConsumableUsageForThing(device.ThingName);
				} catch (Exception e) {
					StructuredLogger.Error($"Failed to get usage information for AirCare : {e}");
				}

				// Cleared on every update, so a banner stays up only if the checks below raise it
				// again.
				HasWarning = false;
				var savedAlertPreferences = _thingsService.GetThingAlertPreferences(device.ThingName);
				// Reads the saved FilterLow preference into autoOrderEnabled; a missing entry or
				// missing preferences leave it false.
				var autoOrderEnabled = false;
				if (savedAlertPreferences != null) {
					savedAlertPreferences?.ProductAlertPreferences.TryGetValue(DeviceAlertType.FilterLow, out autoOrderEnabled);
				}
				// Percent thresholds: 3 with auto-order off shows the orange low banner, and 0.5
				// shows the red critical banner unless it was dismissed. 20 after a dismissal, or
				// with auto-order on, lifts both suppressions through RenableWarnings. A value of
				// exactly 5 matches no branch, so the banner stays hidden.
				if (usageForDevice?.ContainsKey("carbonFilter") == true) {
					var carbonFilterValue = usageForDevice["carbonFilter"].Percent;
					if (carbonFilterValue >= 1 && carbonFilterValue < 5 && !autoOrderEnabled) {
						currentWarningType = DeviceAlertType.FilterLow;
						HasWarning = true;
						WarningMessage = _stringProvider.GetString("pc_banner_alert_carbonFilter_low");
						WarningBackgroundColor = ObroriaColor.AlertOrange;
					} else if (carbonFilterValue < 1 &&
						   !_isCarbonFilterCriticalAlertDismissed) { //If user dismissed before
						currentWarningType = DeviceAlertType.FilterCritical;
						HasWarning = true;
						WarningMessage = _stringProvider.GetString("pc_banner_alert_carbonFilter_critical");
						WarningBackgroundColor = ObroriaColor.Red;
					} else if (carbonFilterValue > 5 && (_isCarbonFilterCriticalAlertDismissed || autoOrderEnabled)) {
						RenableWarnings();
					}
				}

				// The error banner follows the device's error state on every update, whether or
				// not an optimistic window is open.
				if (_currentConnectedDevice.HasError()) {
					HasError = true;
					ErrorMessage = _stringProvider.GetErrorCodeBannerText(_currentConnectedDevice.BaseModelNumber, _currentConnectedDevice.ErrorCode);
					ErrorBackgroundColor = ObroriaColor.Red;
				} else {
					HasError = false;
				}

				// During an optimistic window the device may still report its old state, so these
				// properties keep what the user set.
				if (!isWaitingForOptimisticResponse) {
					DevicePoweredOn = _currentConnectedDevice.PoweredOn;
					UpdateNightModeDisplay(_currentConnectedDevice.DisplayBrightness);
					DesiredFanMode = _currentConnectedDevice.FanPowerLevel;
					NumberOfFanModes = NUMBER_OF_FAN_MODES;
				}
				// The connection banner shows while connecting or disconnected. Its title picks
				// the connecting or the disconnected text, asking for Air280 text with Air320
				// passed as the default model type.
				ShowNotConnectedToMqttMsg = _currentConnectedDevice.ConnectingToMqtt || !_currentConnectedDevice.IsConnected;
				var stringName = _currentConnectedDevice.ConnectingToMqtt ? StringNameForModelType.StringName.DeviceConnectingToMqtt : StringNameForModelType.StringName.AppDisconnectedFromMqtt;
				MqttDisconnectedTitle = stringNameForModelType.GetProductSpecificTextForModelTypeOrDefaultModelType(stringName, ModelType.Air280, ModelType.Air320);
			});

			// VOC values apply only while the last device state is connected and powered on;
			// otherwise the power setter keeps the off visuals.
			CurrentTelemetryObservable = thingsService.AircareTelemetryObservable(_productController.thingName)
				.Do(message => {
					if (_currentConnectedDevice?.IsConnected == true && 
					    _currentConnectedDevice?.PoweredOn == true) {
						UpdateVocLevel(message.VocLevel);
					}
				});
		}

		/// <summary>
		/// Cycles Auto to Off to Bright and back to Auto; Dim goes to Auto, and any other value
		/// goes to Bright. For example, starting at Off, the next tap sends Bright.
		/// </summary>
		private void ToggleNightMode() {
			switch (_displayIntensity) {
				case DisplayIntensity.Auto:
					_displayIntensity = DisplayIntensity.Off;
					break;
				case DisplayIntensity.Off:
					_displayIntensity = DisplayIntensity.Bright;
					break;
				case DisplayIntensity.Bright:
				case DisplayIntensity.Dim:
					_displayIntensity = DisplayIntensity.Auto;
					break;
				default:
					_displayIntensity = DisplayIntensity.Bright;
					break;
			}
			UpdateNightModeDisplay(_displayIntensity);
		}

		/// <summary>
		/// A display switched Off shows the night-mode-on icon, and Auto shows the auto icon;
		/// Bright, Dim and any other value show the off icon. Also stores the intensity, so toggles
		/// start from the device's reported value.
		/// </summary>
		private void UpdateNightModeDisplay(DisplayIntensity displayIntensity) {
			switch (displayIntensity) {
				case DisplayIntensity.Auto:
					NightModeImage = ImageSource.FromFile("icon_nightmode_auto");
					break;
				case DisplayIntensity.Bright:
				case DisplayIntensity.Dim:
					NightModeImage = ImageSource.FromFile("icon_nightmode_off");
					break;
				case DisplayIntensity.Off:
					NightModeImage = ImageSource.FromFile("icon_nightmode_on");
					break;
				default:
					NightModeImage = ImageSource.FromFile("icon_nightmode_off");
					break;
			}
			_displayIntensity = displayIntensity;
		}
		/// <summary>
		/// Requests a telemetry rate only on the change from not connected to connected, not on
		/// every update.
		/// </summary>
		private void UpdateTelemetryRateIfReconnected(bool wasNotConnected, bool isCurrentlyConnected)
		{
			if (wasNotConnected && isCurrentlyConnected) {
				UpdateTelemetryRefreshRate();
			}
		}

		/// <summary>
		/// Builds the timer once and returns the same observable afterwards, so a scheduler passed
		/// on later calls is ignored. The default is the ReactiveUI task pool scheduler. Each tick
		/// requests the telemetry rate only if the latest device is connected, and only while
		/// subscribed.
		/// </summary>
		public IObservable<long> GetTelemetryRateObservable(IScheduler scheduler = null) {
			if (TelemetryUpdateRateRefresher == null) {
				TelemetryUpdateRateRefresher = Observable.Interval(TELEMETRY_REFRESH_INTERVAL, scheduler ?? RxApp.TaskpoolScheduler)
					.Do(value => {
						if(_currentConnectedDevice?.IsConnected == true) UpdateTelemetryRefreshRate();
					});
			}
			return TelemetryUpdateRateRefresher;
		}

		/// <summary>
		/// Requests telemetry every five seconds, reusing the optimistic window constant.
		/// </summary>
		private void UpdateTelemetryRefreshRate() {
			_deviceUpdater.UpdateTelemetryRate(_productController.thingName, TimeSpan.FromSeconds(SECONDS_FOR_OPTIMISTIC_RESPONSE));
		}

		/// <summary>
		/// Null means off: a faded color, an empty description and off artwork. Each known level
		/// sets its color, an upper-cased localized label, a background and a control bar icon; a
		/// level not listed changes nothing.
		/// </summary>
		private void UpdateVocLevel(VocLevel? newVocLevel) {
			if (newVocLevel.HasValue) {
				switch (newVocLevel.Value) {
					case VocLevel.Good:
						VocLevelColor = ObroriaColor.PaleSkyBlue;
						VocLevelDescription = _stringProvider.GetString("good_text").ToUpper();
						BackgroundImage = ImageSource.FromFile("aircare280_background_good");
						ControlBarIcon = ImageSource.FromFile("icon_controlbar_air280_good");
						break;
					case VocLevel.Moderate:
						VocLevelColor = ObroriaColor.WarnYellow;
						VocLevelDescription = _stringProvider.GetString("moderate_text").ToUpper();
						BackgroundImage = ImageSource.FromFile("aircare280_background_moderate");
						ControlBarIcon = ImageSource.FromFile("icon_controlbar_air280_moderate");
						break;
					case VocLevel.Poor:
						VocLevelColor = ObroriaColor.PoorRed;
						VocLevelDescription = _stringProvider.GetString("poor_text").ToUpper();
						BackgroundImage = ImageSource.FromFile("aircare280_background_poor");
						ControlBarIcon = ImageSource.FromFile("icon_controlbar_air280_poor");
						break;
				}
			}
			else {
				VocLevelColor = ObroriaColor.PaleSkyBlue20Alpha;
				VocLevelDescription = string.Empty;
				BackgroundImage = ImageSource.FromFile("aircare280_background_off");
				ControlBarIcon = ImageSource.FromFile("icon_controlbar_air280_off");
			}
		}

		/// <summary>
		/// A critical dismissal goes to the store, which feeds
		/// _isCarbonFilterCriticalAlertDismissed back. A low dismissal saves FilterLow as true,
		/// which the device update reads as auto-order on, and so the low banner stays hidden.
		/// </summary>
		private void DismissWarning() {
			switch (currentWarningType) {
				case DeviceAlertType.FilterCritical:
					_store.Dispatch(new FilterCriticalAirCareStatus(true));
					break;
				case DeviceAlertType.FilterLow:
					var newPreferences = new ThingAlertPreferences {
						ThingName = _productController.thingName,
						ProductAlertPreferences = new Dictionary<DeviceAlertType, bool> {
							{ DeviceAlertType.FilterLow, true }
						}
					};
					_thingsService.SaveThingAlertPreferences(newPreferences);
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Lifts both suppressions once the filter is above 5 percent, so a later low or critical
		/// level shows its banner again.
		/// </summary>
		private void RenableWarnings() {
			_store.Dispatch(new FilterCriticalAirCareStatus(false));
			var newPreferences = new ThingAlertPreferences {
				ThingName = _productController.thingName,
				ProductAlertPreferences = new Dictionary<DeviceAlertType, bool> {
					{ DeviceAlertType.FilterLow, false }
				}
			};
			_thingsService.SaveThingAlertPreferences(newPreferences);
		}

		/// <summary>
		/// Sends the new speed and opens the optimistic window, so device updates leave
		/// DesiredFanMode unchanged for five seconds.
		/// </summary>
		public void UpdateFanMode(AirFanPowerLevel fanMode) {
			_deviceUpdater.UpdateFanSpeed(_productController.thingName, fanMode);
			OptimisticDelay(SECONDS_FOR_OPTIMISTIC_RESPONSE);
		}

		/// <summary>
		/// Half opacity when true, full opacity otherwise.
		/// </summary>
		public double Opacity(bool hasOpacity) {
			return hasOpacity ? 0.5 : 1;
		}

		/// <summary>
		/// Cancels any running window and starts a new one, so rapid changes restart the five
		/// seconds. A cancelled delay throws inside its task before reaching the reset, so the
		/// newest task clears the flag when its full delay ends.
		/// </summary>
		private void OptimisticDelay(int secondsForDelay)
		{
			if (optimisticCancellationTokenSource != null) {
				optimisticCancellationTokenSource.Cancel();
			}

			optimisticCancellationTokenSource = new CancellationTokenSource();
			try {
				Task.Run(async () => {
					isWaitingForOptimisticResponse = true;
					await Task.Delay(TimeSpan.FromSeconds(secondsForDelay), optimisticCancellationTokenSource.Token);
					isWaitingForOptimisticResponse = false;
				}, optimisticCancellationTokenSource.Token);
			} catch (TaskCanceledException ex) {
				StructuredLogger.Debug($"Air optimistic response delay was cancelled: {ex}");
			} catch (Exception ex) {
				StructuredLogger.Error($"An error occurred during Air optimistic response: {ex}");
				isWaitingForOptimisticResponse = false;
			}
		}
	}
}
