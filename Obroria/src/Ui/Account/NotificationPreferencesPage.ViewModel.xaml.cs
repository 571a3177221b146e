using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Obroria.VeldeNex;
using Obroria.Constants;
using Obroria.Extensions;
using Obroria.Localization;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Api.Models.Core.Response;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Models;
using Obroria.Redux;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.AccountSettings;
using Obroria.Redux.Actions.Loading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using Obroria.Helpers;
using Obroria.Utils.Contracts;

namespace Obroria.Ui.Account
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationPreferencesPage : ReactiveObroriaContentPage<NotificationPreferencesViewModel>
	{
        // Left out of the build: this constructor reads Resources.NotificationPreferences and
        // SetupSuccessErrorBehaviors, which exist nowhere. The page is built through the constructor
        // in NotificationPreferencesPage.xaml.cs.
#if false
        public NotificationPreferencesPage()
        {
            InitializeComponent();

            Title = Obroria.Localization.Resources.NotificationPreferences;

            this.SetupSuccessErrorBehaviors();
        }
#endif
    }

	/// <summary>
	/// Holds the alert toggles and ownership flags for the notification preferences screen. It
	/// reads them from the store and sends back a full preference set each time a toggle is tapped.
	/// </summary>
	public class NotificationPreferencesViewModel : ReactiveObject
	{
		private readonly IThingsService _thingsService;
		private List<ConnectedDevice> _connectedDevices;
		private bool _hasRobot = false;
		private bool _hasCrosswave = false;
		private bool _hasAirCare = false;
        private bool _cleaningErrors;
        private bool _jobStatus;
        private bool _binFull;
        private bool _scheduleReminders;
        private bool _robotFilterLifeStatus;
        private bool _autoUpdateFirmware;
        private bool _formulaStatusSwitch;
        private bool _crosswaveFilterLifeStatusSwitch;
        private bool _brushRollStatusSwitch;
        private bool _indoorAirQualityAlerts;
        private bool _outdoorAirQualityAlerts;
        private bool _preFilterStatusSwitch;
        private bool _highEfficientFilterStatusSwitch;
        private bool _activatedCarbonFilterStatusSwitch;
        private bool _airPurifierDisconnectionSwitch;
        private bool _obroriaNews;

        public IObservable<ConnectedDevice> CurrentDeviceObservable { get; }

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }
        public IObservable<NotificationPreferences> GetNotificationPreferences { get; }
        public IObservable<IEnumerable<ConnectedDevice>> ConnectedDevicesObservable { get; }

        public ReactiveCommand<string, Unit> SaveSettingsCommand;

        public NotificationPreferencesViewModel(IAppStore store, IThingsService thingsService)
        {
            _thingsService = thingsService;
            
            LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            // The spinner stream doubles as the command's can-execute, so taps are ignored while a
            // save is in progress and accepted again once loading completes.
            SaveSettingsCommand = ReactiveCommand.Create(
                (string nameTapped) =>
                {
                    // Dispatched before the update so the spinner shows and the command is
                    // disabled before the request goes out.
                    store.Dispatch(new LoadingStarted());

                    // Only the outgoing payload is flipped here; the bound properties change when
                    // the store emits the new preferences.
                    var preferences = BuildPayload(nameTapped);

                    store.Dispatch(new UpdateNotificationPreferences(preferences));
                },
                LoadingSpinnerIsVisibleObservable.Select(isSpinning => !isSpinning));

            // Side effects run only while the view subscribes to this stream.
            ConnectedDevicesObservable = _thingsService.ThingsListObservable.Do(
                devices =>
                {
                    // The flags are reset on each emission so that a device removed from the list
                    // no longer counts toward them.
                    HasRobot = false;
                    HasCrosswave = false;
                    HasAirCare = false;
                    if (devices != null && devices.Any())
                    {
                        ConnectedDevices = devices.ToList();
                        ConnectedDevices.ForEach(device =>
                        {
                            // Skips null devices, a null product type and an absent model type.
                            if (device?.ProductType?.ModelType is ModelType modelType)
                                switch (modelType)
                                {
                                    // Vacuum, DryVacuum and CleanView count as robots, the CrossWave
                                    // models as CrossWave and the AirCare models as AirCare. Other
                                    // model types leave the flags unchanged.
                                    case ModelType.Vacuum:
                                    case ModelType.DryVacuum:
                                    case ModelType.CleanView:
                                        HasRobot = true;
                                        break;
                                    case ModelType.CrossWave3:
                                    case ModelType.CrossWaveX7:
                                        HasCrosswave = true;
                                        break;
                                    case ModelType.Air320:
                                    case ModelType.Air280:
                                        HasAirCare = true;
                                        break;
                                }
                        });
                    }
                });

            // Do runs its side effects once for each subscription and each emission, and only
            // while something is subscribed.
            GetNotificationPreferences = store
                .Observe(Projections.NotificationPreferences)
                .Do(preferences =>
                {
                    if (preferences != null)
                    {
                        // When SmartCleanPreferences is null, the toggles keep their earlier
                        // values.
                        if (preferences.SmartCleanPreferences != null)
                        {
                            CleaningErrors = preferences.SmartCleanPreferences.CleaningErrors;
                            JobStatus = preferences.SmartCleanPreferences.JobStatus;
                            BinFull = preferences.SmartCleanPreferences.BinFull;
                            ScheduleReminders = preferences.SmartCleanPreferences.ScheduleReminders;
                        }
                    }

                    // Runs on every emission, including a null one, so the spinner always clears
                    // and the save command is enabled again.
                    store.Dispatch(new LoadingComplete());
                });
        }

        /// <summary>
        /// Starts from the current SmartClean values and inverts only the tapped one. Example: with
        /// JobStatus true and BinFull false, "JobStatusTap" sends JobStatus false and BinFull
        /// false. An unmatched or null name sends the current values as they are. The other groups
        /// are sent as newly constructed objects.
        /// </summary>
        private NotificationPreferences BuildPayload(string nameTapped)
        {
            var smartcleanPreferences = new SmartCleanPreferences()
            {
                CleaningErrors = CleaningErrors,
                JobStatus = JobStatus,
                BinFull = BinFull,
                ScheduleReminders = ScheduleReminders,
            };

            var crosswavePreferences = new CrosswavePreferences();

            var aircarePreferences = new AirCarePreferences();

            var generalPreferences = new GeneralPreferences();

            // The names must match these literals exactly.
            switch (nameTapped)
            {
                case "CleanErrorsTap":
                    smartcleanPreferences.CleaningErrors = !CleaningErrors;
                    break;
                case "JobStatusTap":
                    smartcleanPreferences.JobStatus = !JobStatus;
                    break;
                case "BinFullTap":
                    smartcleanPreferences.BinFull = !BinFull;
                    break;
                case "ScheduleRemindersTap":
                    smartcleanPreferences.ScheduleReminders = !ScheduleReminders;
                    break;
                case "RobotFilterLifeStatusTap":
                    break;
                case "AutoUpdateFirmwareTap":
                    break;
                case "FormulaStatusTap":
                    break;
                case "CrosswaveFilterLifeStatusTap":
                    break;
                case "BrushRollStatusTap":
                    break;
                case "IndoorAirQualityAlertsTap":
                    break;
                case "OutdoorAirQualityAlertsTap":
                    break;
                case "PreFilterStatusTap":
                    break;
                case "HighEfficientFilterStatusTap":
                    break;
                case "ActivatedCarbonFilterStatusTap":
                    break;
                case "AirPurifierDisconnectionTap":
                    break;
                case "ObroriaNewsTap":
                    break;
            }

            var notificationPreferences = new NotificationPreferences()
            {
                SmartCleanPreferences = smartcleanPreferences,
                CrosswavePreferences = crosswavePreferences,
                AirCarePreferences = aircarePreferences,
                GeneralPreferences = generalPreferences
            };

            return notificationPreferences;
        }

        public bool CleaningErrors
        {
            get => _cleaningErrors;
            // Raises a property change only when the new value differs from the current one.
            set => this.RaiseAndSetIfChanged(ref _cleaningErrors, value);
        }

        public List<ConnectedDevice> ConnectedDevices
        {
            get => _connectedDevices;
            set => this.RaiseAndSetIfChanged(ref _connectedDevices, value);
        }
        public bool HasRobot
        {
            get => _hasRobot;
            set => this.RaiseAndSetIfChanged(ref _hasRobot, value);
        }
        public bool HasCrosswave
        {
            get => _hasCrosswave;
            set => this.RaiseAndSetIfChanged(ref _hasCrosswave, value);
        }
        public bool HasAirCare
        {
            get => _hasAirCare;
            set => this.RaiseAndSetIfChanged(ref _hasAirCare, value);
        }

        public bool JobStatus
        {
            get => _jobStatus;
            set => this.RaiseAndSetIfChanged(ref _jobStatus, value);
        }

        public bool BinFull
        {
            get => _binFull;
            set => this.RaiseAndSetIfChanged(ref _binFull, value);
        }

        public bool ScheduleReminders
        {
            get => _scheduleReminders;
            set => this.RaiseAndSetIfChanged(ref _scheduleReminders, value);
        }

        public bool RobotFilterLifeStatus
        {
            get => _robotFilterLifeStatus;
            set => this.RaiseAndSetIfChanged(ref _robotFilterLifeStatus, value);
        }

        public bool AutoUpdateFirmware
        {
            get => _autoUpdateFirmware;
            set => this.RaiseAndSetIfChanged(ref _autoUpdateFirmware, value);
        }

        public bool FormulaStatusSwitch
        {
            get => _formulaStatusSwitch;
            set => this.RaiseAndSetIfChanged(ref _formulaStatusSwitch, value);
        }

        public bool CrosswaveFilterLifeStatusSwitch
        {
            get => _crosswaveFilterLifeStatusSwitch;
            set => this.RaiseAndSetIfChanged(ref _crosswaveFilterLifeStatusSwitch, value);
        }

        public bool BrushRollStatusSwitch
        {
            get => _brushRollStatusSwitch;
            set => this.RaiseAndSetIfChanged(ref _brushRollStatusSwitch, value);
        }

        public bool IndoorAirQualityAlerts
        {
            get => _indoorAirQualityAlerts;
            set => this.RaiseAndSetIfChanged(ref _indoorAirQualityAlerts, value);
        }

        public bool OutdoorAirQualityAlerts
        {
            get => _outdoorAirQualityAlerts;
            set => this.RaiseAndSetIfChanged(ref _outdoorAirQualityAlerts, value);
        }

        public bool PreFilterStatusSwitch
        {
            get => _preFilterStatusSwitch;
            set => this.RaiseAndSetIfChanged(ref _preFilterStatusSwitch, value);
        }

        public bool HighEfficientFilterStatusSwitch
        {
            get => _highEfficientFilterStatusSwitch;
            set => this.RaiseAndSetIfChanged(ref _highEfficientFilterStatusSwitch, value);
        }


        public bool ActivatedCarbonFilterStatusSwitch
        {
            get => _activatedCarbonFilterStatusSwitch;
            set => this.RaiseAndSetIfChanged(ref _activatedCarbonFilterStatusSwitch, value);
        }

        public bool AirPurifierDisconnectionSwitch
        {
            get => _airPurifierDisconnectionSwitch;
            set => this.RaiseAndSetIfChanged(ref _airPurifierDisconnectionSwitch, value);
        }

        public bool ObroriaNews
        {
            get => _obroriaNews;
            set => this.RaiseAndSetIfChanged(ref _obroriaNews, value);
        }
    } 
}
