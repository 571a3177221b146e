/*
 * Drives the control screen for one robot, identified by the thing name given to the constructor.
 * Each device update from the things service passes through one Do step that refreshes the
 * bindable properties: status text, control, battery, fan speed and clean pattern icons, the
 * device error and the alert text. The public observables derive banner, stop button, overlay and
 * next-clean visibility from that same stream. User actions become store dispatches: clean, pause,
 * dock and stop requests, opening settings, and error or alert modals. Alert dismissal lives in
 * the store; the view model copies the two dismissed flags into properties and clears them once
 * the dirt bin or filter condition is gone.
 */
using NLog;
using NLog.Targets;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using AutoMapper;
using Obroria.ApplicationIntents;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Migrations;
using Obroria.ModelExtensions;
using Obroria.ModelExtensions.Robot;
using Obroria.Navigation;
using Obroria.Redux;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.Durable;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.RobotCore;
using Obroria.RobotCore.Caching;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.Ui.ProductControl.Robot;
using Obroria.Utils;
using Obroria.Utils.Helpers;
using ReactiveUI;
using ReactiveUI.XamForms;
using Splat;
using Xamarin.Forms;
using ConnectedDevice = Obroria.RobotCore.Models.ConnectedDevice;
using DeviceError = Obroria.RobotCore.Models.DeviceError;
using Logger = NLog.Logger;

namespace Obroria.ViewModels
{
	/// <summary>
	/// Every observable is built in the constructor and does work only once something subscribes to
	/// it, so the side effects inside its Do and Select steps run at subscription time, not at
	/// construction.
	/// </summary>
	public class ProductControlRobotViewModel : ReactiveObject, IActivatableViewModel
	{
		public ReactiveCommand<Unit, Unit> ErrorBannerCommand;
		public ReactiveCommand<Unit, Unit> AlertBannerCommand;
		public ReactiveCommand<Unit, Unit> RobotSettingsCommand;
		public ReactiveCommand<Unit, Unit> RobotControlCommand;
		public ReactiveCommand<Unit, Unit> RobotStopCommand;
		public ReactiveCommand<Unit, Unit> DismissAlertBannerCommand;
		public ReactiveCommand<Unit, Unit> DockRobotCommand;
		public IObservable<double> NextCleanOpacityObservable;
		public IObservable<bool> StopButtonVisibleObservable;
		/// <summary>
		/// Localized status labels, loaded from the string provider at the end of the constructor
		/// and chosen by UpdateControlIconsAndStatus from the operation mode.
		/// </summary>
		private readonly string statusReady;
		private readonly string statusCleaning;
		private readonly string statusPaused;
		private readonly string statusDocking;
		private readonly string statusDocked;
		private readonly string statusStarting;
		private readonly string statusStopped;
		private readonly string statusSpot;
		private readonly string statusDriving;
		private readonly string statusStartingDocking;
		private readonly string statusUpdating;
		private readonly string nextCleanText;
		private readonly string statusStandby;
		private readonly string statusConnecting;
		private readonly IStringProvider _stringProvider;
		private readonly IAppStore _store;
		private readonly IAnalyticsService _analyticsService;
		private readonly IImageFileForModelNumber _imageFileForModelNumber;
		private readonly ICultureService _cultureService;
		/// <summary>
		/// Which alert the banner shows, set by UpdateAlertBanner and read by ShowAlertModal and
		/// DismissAlert; until an alert is chosen it holds the enum default, Filter.
		/// </summary>
		private ProductControlRobotViewModel.AlertType currentAlertType;
		private DeviceError _deviceError;

		private string _alertText;
		private ConnectedDevice _currentConnectedDevice;
		private ImageSource _robotBatteryIcon;
		private bool _animateStatusCircle;
		private string _robotStatus;
		private IThingsService _thingsService;
		/// <summary>
		/// Replaced on every device update; IconPet is used only until the first update arrives or
		/// when the device has no product type.
		/// </summary>
		private ModelType _currentModelType = ModelType.IconPet;
		private readonly IStringNameForModelType _stringNameForModelType;
		/// <summary>
		/// Copies of the store's dismissed flags, written by the Do steps on the two dismissed
		/// observables; UpdateAlertBanner and IsAlertVisible read them.
		/// </summary>
		private bool _isFilterStatusAlertDismissed;
		private bool _isDirtBinStatusAlertDismissed;
		private readonly IMapper _mapper;
		private bool _isDockVisible;
		private string _currentCleanPattern;
		private string _offlineDescription;
		private string _offlineTitle;
		private string _currentFanSpeed;
		private bool _isRobotControlVisible;
		private bool _isSpinwave;
		private string _spinWaveModeText;
		private FileImageSource _robotControlIcon = new FileImageSource { File = "icon_control_start" };

		private enum AlertType
		{
			Filter,
			DirtBin
		}

		public IObservable<bool> FirwareUpdateBannerVisibleObservable { get; }

		public IObservable<bool> ErrorBannerVisibleObservable { get; }

		public IObservable<bool> DisabledViewVisibleObservable { get; }

		public IObservable<bool> AlertBannerVisibleObservable { get; }

		public IObservable<ConnectedDevice> CurrentDeviceObservable { get; set; }

		public IObservable<bool> IsDeviceConnectedObservable { get; }

		public IObservable<bool> IsDeviceDisconnectedObservable { get; }

		public IObservable<bool> IsDirtBinStatusAlertDismissedObservable { get; }

		public IObservable<bool> IsFilterStatusAlertDismissedObservable { get; }

		/// <summary>
		/// Rebuilt from every device update, even one with no error; ErrorBannerCommand reads its
		/// title and message.
		/// </summary>
		public DeviceError DeviceError
		{
			get => _deviceError;
			set => this.RaiseAndSetIfChanged(ref _deviceError, value);
		}

		public string AlertText
		{
			get => _alertText;
			set => this.RaiseAndSetIfChanged(ref _alertText, value);
		}

		public ConnectedDevice CurrentConnectedDevice
		{
			get => _currentConnectedDevice;
			set => this.RaiseAndSetIfChanged(ref _currentConnectedDevice, value);
		}

		public FileImageSource RobotControlIcon
		{
			get => _robotControlIcon;
			set => this.RaiseAndSetIfChanged(ref _robotControlIcon, value);
		}

		public ImageSource RobotBatteryIcon
		{
			get => _robotBatteryIcon;
			set => this.RaiseAndSetIfChanged(ref _robotBatteryIcon, value);
		}

		private bool _isAppearing = true;
		/// <summary>
		/// The setter pushes the same value into AnimateStatusCircle, but the next device update
		/// sets AnimateStatusCircle back to true through UpdateControlIconsAndStatus.
		/// </summary>
		public bool IsAppearing
		{
			get => _isAppearing;
			set
			{
				this.RaiseAndSetIfChanged(ref _isAppearing, value);
				AnimateStatusCircle = value;
			}
		}

		public bool AnimateStatusCircle
		{
			get => _animateStatusCircle;
			set => this.RaiseAndSetIfChanged(ref _animateStatusCircle, value);
		}

		public string RobotStatus
		{
			get => _robotStatus;
			set => this.RaiseAndSetIfChanged(ref _robotStatus, value);
		}

		/// <summary>
		/// Written only when the next-clean label is shown and a schedule string is present;
		/// otherwise it keeps its last text.
		/// </summary>
		private string _nextCleanLabelText = "";
		public string NextCleanLabelText
		{
			get => _nextCleanLabelText;
			set => this.RaiseAndSetIfChanged(ref _nextCleanLabelText, value);
		}

		public bool IsFilterStatusAlertDismissed
		{
			get => _isFilterStatusAlertDismissed;
			set => this.RaiseAndSetIfChanged(ref _isFilterStatusAlertDismissed, value);
		}

		public bool IsDirtBinStatusAlertDismissed
		{
			get => _isDirtBinStatusAlertDismissed;
			set => this.RaiseAndSetIfChanged(ref _isDirtBinStatusAlertDismissed, value);
		}

		public bool IsDockVisible
		{
			get => _isDockVisible;
			set => this.RaiseAndSetIfChanged(ref _isDockVisible, value);
		}

		public string CurrentCleanPattern
		{
			get => _currentCleanPattern;
			set => this.RaiseAndSetIfChanged(ref _currentCleanPattern, value);
		}

		public string OfflineDescription
		{
			get => _offlineDescription;
			set => this.RaiseAndSetIfChanged(ref _offlineDescription, value);
		}

		public string OfflineTitle
		{
			get => _offlineTitle;
			set => this.RaiseAndSetIfChanged(ref _offlineTitle, value);
		}

		public string CurrentFanSpeed
		{
			get => _currentFanSpeed;
			set => this.RaiseAndSetIfChanged(ref _currentFanSpeed, value);
		}

		private ImageSource _currentCleanPatternIcon = new FileImageSource { File = "icon_auto" };
		public ImageSource CurrentCleanPatternIcon
		{
			get => _currentCleanPatternIcon;
			set => this.RaiseAndSetIfChanged(ref _currentCleanPatternIcon, value);
		}

		private ImageSource _currentFanSpeedIcon = new FileImageSource { File = "icon_white_mode_normal" };
		public ImageSource CurrentFanSpeedIcon
		{
			get => _currentFanSpeedIcon;
			set => this.RaiseAndSetIfChanged(ref _currentFanSpeedIcon, value);
		}

		private double _robotControlButtonHeight = 50;
		public double RobotControlButtonHeight
		{
			get => _robotControlButtonHeight;
			set => this.RaiseAndSetIfChanged(ref _robotControlButtonHeight, value);
		}

		public bool IsRobotControlVisible
		{
			get => _isRobotControlVisible;
			set => this.RaiseAndSetIfChanged(ref _isRobotControlVisible, value);
		}

		public bool IsSpinwave
		{
			get => _isSpinwave;
			set => this.RaiseAndSetIfChanged(ref _isSpinwave, value);
		}

		public string SpinwaveModeText
		{
			get => _spinWaveModeText;
			set => this.RaiseAndSetIfChanged(ref _spinWaveModeText, value);
		}

		private FileImageSource _spinwaveModeImage = new FileImageSource { File = "illustration_spinwave_dry" };
		public FileImageSource SpinwaveModeImage
		{
			get => _spinwaveModeImage;
			set => this.RaiseAndSetIfChanged(ref _spinwaveModeImage, value);
		}

		private readonly ViewModelActivator _activator = new ViewModelActivator();
		/// <summary>
		/// Explicit implementation, so the activator is reached only through IActivatableViewModel,
		/// as ReactiveUI's WhenActivated does.
		/// </summary>
		ViewModelActivator IActivatableViewModel.Activator => _activator;

		public ProductControlRobotViewModel(IAppStore store, IAnalyticsService analyticsService, IImageFileForModelNumber imageFileForModelNumber, ICultureService cultureService, IStringNameForModelType stringNameForModelType, IThingsService thingsService, IStringProvider stringProvider, IMapper mapper, string thingName)
		{
			_stringProvider = stringProvider;
			_store = store;
			_analyticsService = analyticsService;
			_imageFileForModelNumber = imageFileForModelNumber;
			_cultureService = cultureService;
			_robotStatus = statusReady;
			_thingsService = thingsService;
			_stringNameForModelType = stringNameForModelType;
			_mapper = mapper;

			// The observables below are all built from this one, and the Do step runs once for
			// every subscription, so with several bound observables these property writes and
			// UpdateAlertBanner's dispatches repeat for each subscriber on each device update.
			CurrentDeviceObservable =
				_thingsService
					.ThingObservable(thingName)
					.Do(device => {
							CurrentConnectedDevice = device;
							// Falls back to IconPet when the device has no product type. Set first,
							// because UpdateDeviceSettingsButton and UpdateControlIconsAndStatus
							// read it.
							_currentModelType = CurrentConnectedDevice?.ProductType?.ModelType ?? ModelType.IconPet;
							UpdateDeviceSettingsButton(device);
							UpdateControlIconsAndStatus(device.OperationMode);
							// Built before UpdateAlertBanner runs, so the error and alert state
							// come from the same update.
							DeviceError = new DeviceError(device);
							UpdateAlertBanner(device);

							RobotBatteryIcon = ConnectedDevice.GetBatteryStateImage(device.IsCharging, device.BatteryStatus, true);
							IsSpinwave = _currentModelType == ModelType.SpinWave;

							// Only SpinWave models touch the mode text and image; for other models
							// both keep their last values.
							if(IsSpinwave) 
							{
								if(device.CleanTankPresent)
								{
									SpinwaveModeText = _stringProvider.GetString("spinwave_mode_wet");
									// Changes File on the existing image source instead of
									// assigning a new one, so no change is raised for
									// SpinwaveModeImage itself.
									SpinwaveModeImage.File = "illustration_spinwave_wet";
								}
								else
								{
									SpinwaveModeText = _stringProvider.GetString("spinwave_mode_dry");
									SpinwaveModeImage.File = "illustration_spinwave_dry";
								}
							}
					});

			// True only while Paused; every other mode hides the stop button.
			StopButtonVisibleObservable = CurrentDeviceObservable.Select(device => device.OperationMode == OperationStatusType.Paused);

			// DistinctUntilChanged passes only transitions, so repeated updates with the same
			// connection state emit nothing; the disconnected stream is its inverse.
			IsDeviceConnectedObservable = CurrentDeviceObservable.Select(device => device.IsConnected).DistinctUntilChanged();

			IsDeviceDisconnectedObservable = IsDeviceConnectedObservable.Select(isConnected => !isConnected).DistinctUntilChanged();

			NextCleanOpacityObservable = CurrentDeviceObservable
				.Select(device => {
					// The opacity is 1.0 only in Sleep, Standby or Init, else 0.0. For example,
					// Cleaning gives 0.0 and hides the label, while Standby gives 1.0 and
					// refreshes it.
					var opacity = !(device.OperationMode != OperationStatusType.Sleep && device.OperationMode != OperationStatusType.Standby && device.OperationMode != OperationStatusType.Init) ? 1.0 : 0.0;
					if (opacity.Equals(1.0))
					{
						var days = DateUtils.GetAbbreviatedDaysNames(_cultureService);

						if (!string.IsNullOrEmpty(device.NextScheduledClean))
						{
							var scheduleStart = DateUtils.GetFormattedDateTime(device.NextScheduledClean);
							// Indexes the abbreviated day names by DayOfWeek, where Sunday is 0,
							// so a clean scheduled on a Tuesday picks entry 2.
							var scheduleDayOfWeek = days[(int)scheduleStart.DayOfWeek];
							// Produces the label text, then the day abbreviation, then the
							// culture's short time, separated by single spaces.
							var dateLocalized = $"{nextCleanText} {scheduleDayOfWeek} {scheduleStart.ToShortTimeString()}";
							NextCleanLabelText = dateLocalized;
						}
					}
					return opacity;
				});

			ErrorBannerVisibleObservable =
				CurrentDeviceObservable
					.Select(device => IsErrorVisible(device.ErrorCode));

			// The controls are disabled while an error shows or while any firmware job is
			// unfinished.
			DisabledViewVisibleObservable =
				CurrentDeviceObservable
					.Select(device => IsErrorVisible(device.ErrorCode) || FirmwareUpdating(device));

			FirwareUpdateBannerVisibleObservable =
				CurrentDeviceObservable
					.Select(FirmwareUpdating);

			// Its boolean value is never used; it only serves as a trigger in the merge below.
			var isServiceRequiredAlertVisibleObservable =
				CurrentDeviceObservable
					.Select(device =>
						IsAlertVisible(device)
						&& !IsErrorVisible(device.ErrorCode)); //if the error banner is visible, then alert banner should be hidden

			// Copies the store value into the property before the merge below sees it, so a
			// recomputation reads the new flag; the copy happens only while something subscribes.
			IsFilterStatusAlertDismissedObservable = store
				.Observe(Projections.IsFilterStatusAlertDismissed)
				.Do(isDismissed => IsFilterStatusAlertDismissed = isDismissed);

			IsDirtBinStatusAlertDismissedObservable = store
				.Observe(Projections.IsDirtBinStatusAlertDismissed)
				.Do(isDismissed => IsDirtBinStatusAlertDismissed = isDismissed);

			// The merged values are ignored and act only as triggers. CombineLatest emits once a
			// device has arrived and any trigger has fired, then recomputes from the latest device
			// and the current flags, so a dismissal in the store hides the banner without waiting
			// for a new device update.
			AlertBannerVisibleObservable = Observable
				.Merge(isServiceRequiredAlertVisibleObservable, IsFilterStatusAlertDismissedObservable, IsDirtBinStatusAlertDismissedObservable)
				.CombineLatest(
					CurrentDeviceObservable,
					(_, device) =>
						IsAlertVisible(device)
						&& !IsErrorVisible(device.ErrorCode));

			// Opens the settings for the same thing name this screen was built for.
			RobotSettingsCommand = ReactiveCommand.Create(
				() =>
					store.Dispatch(new Redux.Actions.ProductControl.ShowDurableSettings(thingName))
			);

			// Only IconWifi models get the error video link in the modal; every other model passes
			// null.
			ErrorBannerCommand = ReactiveCommand.Create(
				() => {
					if (CurrentConnectedDevice?.ProductType?.ModelType == ModelType.IconWifi)
					{
						_store.Dispatch(new ShowErrorAlert(DeviceError.Title, DeviceError.Message, "icon_warning_critical", ConnectedDevice.SMARTCLEAN_ERROR_VIDEO_URL));
					}
					else
					{
						_store.Dispatch(new ShowErrorAlert(DeviceError.Title, DeviceError.Message, "icon_warning_critical", null));
					}
				});

			AlertBannerCommand = ReactiveCommand.Create(ShowAlertModal);

			DismissAlertBannerCommand = ReactiveCommand.Create(DismissAlert);

			// This needs at least one device update to have arrived, because it dereferences
			// CurrentConnectedDevice.
			RobotStopCommand = ReactiveCommand.Create(
				() => _store.Dispatch(new StopButtonRequest(CurrentConnectedDevice.ThingName, _currentModelType))
			);

			DockRobotCommand = ReactiveCommand.Create(
				() => {
					UpdateOperationMode(OperationCommandType.Dock);
				}
			);

			// Idle modes, including Paused, send Clean, which also resumes; active modes send
			// Pause. Driving, Updating, Error, Connecting and any other mode send nothing.
			RobotControlCommand = ReactiveCommand.Create(() =>
			{
				switch (CurrentConnectedDevice.OperationMode)
				{
					case OperationStatusType.Docked:
					case OperationStatusType.Paused:
					case OperationStatusType.Sleep:
					case OperationStatusType.Ready:
					case OperationStatusType.Standby:
						UpdateOperationMode(OperationCommandType.Clean);
						break;
					case OperationStatusType.Docking:
					case OperationStatusType.Starting:
					case OperationStatusType.Cleaning:
					case OperationStatusType.Spot:
					case OperationStatusType.StartingDocking:
						UpdateOperationMode(OperationCommandType.Pause);
						break;
				}
			});

			// Loaded after the commands and observables are built; the lambdas read these fields
			// at call time, not when they are created.
			statusReady = _stringProvider.GetString("robot_ready_status");
			statusCleaning = _stringProvider.GetString("robot_cleaning_status");
			statusPaused = _stringProvider.GetString("robot_paused_status");
			statusDocking = _stringProvider.GetString("robot_docking_status");
			statusDocked = _stringProvider.GetString("robot_docked_status");
			statusStarting = _stringProvider.GetString("robot_starting_status");
			statusStopped = _stringProvider.GetString("robot_stopped_status");
			statusSpot = _stringProvider.GetString("robot_spot_status");
			statusDriving = _stringProvider.GetString("robot_driving_status");
			statusStartingDocking = _stringProvider.GetString("robot_starting_docking_status");
			statusUpdating = _stringProvider.GetString("robot_updating_status");
			nextCleanText = _stringProvider.GetString("next_scheduled_clean_label");
			statusStandby = _stringProvider.GetString("robot_standby_status");
			statusConnecting = _stringProvider.GetString("durable_connecting_status");

			// Dispatched as soon as the wiring is done, without waiting for any device data.
			store.Dispatch(new LoadingComplete());
		}

		/// <summary>
		/// Resets stale dismissals, then picks the alert type and banner text. The dirt bin takes
		/// priority over the filter.
		/// </summary>
		private void UpdateAlertBanner(ConnectedDevice device)
		{
			// Once the bin is emptied, the dismissal is cleared in the store so the next full bin
			// shows the alert again. The local flag stays true until the store projection emits.
			if (!device.DirtBinFull && IsDirtBinStatusAlertDismissed)
			{
				_store.Dispatch(new Redux.Actions.DismissAlert.DirtbinStatus(false));
			}

			if (device.ServiceRequired?.FilterStatus == ServiceStatusType.Ok && IsFilterStatusAlertDismissed)
			{
				_store.Dispatch(new Redux.Actions.DismissAlert.FilterStatus(false));
			}

			if (device.DirtBinFull && !IsDirtBinStatusAlertDismissed)
			{
				currentAlertType = AlertType.DirtBin;
				AlertText = TranslateExtension.StringProviderService.GetString("pc_banner_alert_dirtbin");
			}
			else if (!IsFilterStatusAlertDismissed)
			{
				// A named robot gives its name plus a trailing space, for example "Kitchen "; an
				// empty or blank name gives "". This way the placeholder and its space disappear
				// cleanly.
				var robotName = string.IsNullOrWhiteSpace(device.Name) ? "" : $"{device.Name} ";
				switch (device.ServiceRequired?.FilterStatus)
				{
					case ServiceStatusType.Fix:
						currentAlertType = AlertType.Filter;
						// The null-conditional keeps AlertText null if the string is missing,
						// rather than throwing.
						AlertText = TranslateExtension.StringProviderService.GetString("pc_banner_alert_filter")?.Replace("[Robot Name] ", robotName);
						break;

					case ServiceStatusType.Soon:
						currentAlertType = AlertType.Filter;
						AlertText = TranslateExtension.StringProviderService.GetString("pc_banner_alert_filter")?.Replace("[Robot Name] ", robotName);
						break;

					// Ok and any unknown status blank the text but leave currentAlertType
					// unchanged.
					case ServiceStatusType.Ok:
						AlertText = string.Empty;
						break;

					default:
						AlertText = string.Empty;
						break;
				}
			}
		}

		/// <summary>
		/// Maps the device to a UIMode with AutoMapper for the clean pattern. Fan speed text
		/// depends on the model type, and the fan icon depends on whether a clean tank is present.
		/// </summary>
		private void UpdateDeviceSettingsButton(ConnectedDevice device)
		{
			var uiMode = _mapper.Map<UIMode>(device);
			CurrentFanSpeed = DurableSettingsUtils.GetFanSpeedText(device.FanSpeed, _currentModelType, _stringProvider);
			CurrentFanSpeedIcon = new FileImageSource { File = DurableSettingsUtils.GetFanSpeedIconFileName(device.FanSpeed,device.CleanTankPresent)};
			CurrentCleanPattern = _stringProvider.GetString(DurableSettingsUtils.GetCleanPatternTextToken(uiMode));
			CurrentCleanPatternIcon = new FileImageSource { File = DurableSettingsUtils.GetCleanPatternIconFileName(_imageFileForModelNumber, _currentModelType, uiMode)};
		}

		/// <summary>
		/// Builds the modal from currentAlertType, so it shows whichever alert UpdateAlertBanner
		/// chose last.
		/// </summary>
		private void ShowAlertModal()
		{
			var title = string.Empty;
			var message = string.Empty;
			switch (currentAlertType)
			{
				case AlertType.DirtBin:
					title = TranslateExtension.StringProviderService.GetString("pc_modal_alert_dirtbin_title");
					message = TranslateExtension.StringProviderService.GetString("pc_modal_alert_dirtbin_message");
					break;
				case AlertType.Filter:
					// This placeholder has no trailing space, so the name is inserted as it
					// stands, even if it is empty.
					title = TranslateExtension.StringProviderService.GetString("pc_modal_alert_filter_title")?.Replace("[Robot Name]", CurrentConnectedDevice.Name);
					message = TranslateExtension.StringProviderService.GetString("pc_modal_alert_filter_message");
					break;
			}

			_store.Dispatch(new ShowErrorAlert(title, message, "icon_warning", null));
		}

		/// <summary>
		/// Sets the offline texts, then resets dock, animation and control visibility to true on
		/// every update. Each case then sets the icon and status and can hide elements again.
		/// </summary>
		private void UpdateControlIconsAndStatus(OperationStatusType status)
		{
			// Connecting gets its own title; every other status uses the general offline title.
			// Both are specific to the model type.
			var offlielineTextToken = status == OperationStatusType.Connecting ? StringNameForModelType.StringName.ConnectingErrorTitle : StringNameForModelType.StringName.GeneralRobotOfflineErrorTitle;
			OfflineTitle = _stringNameForModelType.GetProductSpecificTextForModelType(offlielineTextToken, _currentModelType);
			OfflineDescription= _stringNameForModelType.GetProductSpecificTextForModelType(StringNameForModelType.StringName.GeneralRobotOfflineErrorMessage, _currentModelType);
			IsDockVisible = true;
			AnimateStatusCircle = true;
			IsRobotControlVisible = true;

			switch (status)
			{
				case OperationStatusType.Ready:
					RobotControlIcon = new FileImageSource { File = "icon_control_start" };
					RobotStatus = statusReady;
					break;
				case OperationStatusType.Cleaning:
					RobotControlIcon = new FileImageSource { File = "icon_control_pause" };
					RobotStatus = statusCleaning;
					break;
				case OperationStatusType.Docked:
					RobotControlIcon = new FileImageSource { File = "icon_control_start" };
					RobotStatus = statusDocked;
					IsDockVisible = false;
					break;
				case OperationStatusType.Standby:
					RobotControlIcon = new FileImageSource { File = "icon_control_start" };
					RobotStatus = statusStandby;
					break;
				case OperationStatusType.Docking:
					RobotControlIcon = new FileImageSource { File = "icon_control_pause" };
					RobotStatus = statusDocking;
					break;
				case OperationStatusType.Driving:
					RobotControlIcon = new FileImageSource { File = "icon_control_pause" };
					RobotStatus = statusDriving;
					break;
				case OperationStatusType.Paused:
					RobotControlIcon = new FileImageSource { File = "icon_control_resume" };
					RobotStatus = statusPaused;
					break;
				case OperationStatusType.Sleep:
					RobotControlIcon = new FileImageSource { File = "icon_control_start" };
					RobotStatus = statusStopped;
					break;
				case OperationStatusType.Spot:
					RobotControlIcon = new FileImageSource { File = "icon_control_pause" };
					RobotStatus = statusSpot;
					break;
				case OperationStatusType.Starting:
					RobotControlIcon = new FileImageSource { File = "icon_control_pause" };
					RobotStatus = statusStarting;
					break;
				case OperationStatusType.StartingDocking:
					RobotControlIcon = new FileImageSource { File = "icon_control_pause" };
					RobotStatus = statusStartingDocking;
					break;
				// Updating and Connecting hide the control button and leave the icon unchanged.
				// Error and unknown modes also keep the previous icon.
				case OperationStatusType.Updating:
					RobotStatus = statusUpdating;
					IsRobotControlVisible = false;
					break;
				case OperationStatusType.Error:
					RobotStatus = string.Empty;
					break;
				case OperationStatusType.Connecting:
					RobotStatus = statusConnecting;
					IsRobotControlVisible = false;
					break;
				default:
					RobotStatus = string.Empty;
					break;
			}
		}

		/// <summary>
		/// The dismissal goes through the store. Its projection then updates the local flag and
		/// retriggers AlertBannerVisibleObservable, which hides the banner.
		/// </summary>
		private void DismissAlert()
		{
			switch (currentAlertType)
			{
				case AlertType.DirtBin:
					_store.Dispatch(new Redux.Actions.DismissAlert.DirtbinStatus(true));
					break;

				case AlertType.Filter:
					_store.Dispatch(new Redux.Actions.DismissAlert.FilterStatus(true));
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Null, empty and "E0" in any case count as no error. For example, "e0" gives false, while
		/// "E12" gives true.
		/// </summary>
		private bool IsErrorVisible(string deviceErrorCode)
		{
			return deviceErrorCode?.Length > 0 && !deviceErrorCode.Equals("E0", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Uses the same priority as UpdateAlertBanner and calls it as a side effect, so the text
		/// and type are refreshed whenever visibility is computed.
		/// </summary>
		private bool IsAlertVisible(ConnectedDevice device)
		{
			var filterStatus = device.ServiceRequired?.FilterStatus;

			if (!IsDirtBinStatusAlertDismissed && device.DirtBinFull)
			{
				UpdateAlertBanner(device);
				return true;
			}

			if (!IsFilterStatusAlertDismissed && (filterStatus == ServiceStatusType.Fix || filterStatus == ServiceStatusType.Soon))
			{
				UpdateAlertBanner(device);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Every robot command goes through here, marked as coming from the user. It reads the
		/// thing name from CurrentConnectedDevice, so it needs a device to have arrived.
		/// </summary>
		private void UpdateOperationMode(OperationCommandType newMode)
		{
			_store.Dispatch(new UpdateDeviceRequested(
				newMode,
				CurrentConnectedDevice.ThingName,
				_currentModelType,
				cleanWhenCanceled: false,
				badScheduleOverride: false,
				fromUser: true));
		}

		/// <summary>
		/// A null job list counts as no update. Any single unfinished job means the firmware is
		/// updating.
		/// </summary>
		private bool FirmwareUpdating(ConnectedDevice device)
		{
			var job = device.Jobs?.FirstOrDefault(job => !job.IsFinished);
			return job != null;
		}
	}
}
