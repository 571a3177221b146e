/*
 * Holds one value-type record of app-wide data: loading and banner flags, alert texts, firmware
 * and Wi-Fi selections, timezone values, device, router and user sub-states. Initial supplies the
 * starting values; fields it does not list keep the language defaults, such as null for strings
 * and other references and zero or false for numbers and flags.
 */
using System.Collections.Generic;
using Obroria.Ui.Alerts;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Xamarin.Forms;
using UserId = Obroria.RobotCore.Auth.UserId;
using Obroria.Redux;
using Obroria.Status;
using System.Threading;
using Obroria.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Content.Models;

namespace Obroria.VeldeNex
{
    public struct State
    {
        /// <summary>
        /// State is a struct, so each read of Initial yields a copy of its fields, but
        /// reference-typed values such as the ThingsCapabilities dictionary and the TimezoneList
        /// array are shared by every copy made from it, and changing them in place changes them for
        /// all copies.
        /// </summary>
        public static State Initial = new State
        {
            UserId = Option<UserId>.None,
            LoadingSpinnerVisible = false,
            MessageBannerVisible = false,
            BannerMessage = string.Empty,
            MessageBannerDataType = MessageBannerDataType.None,
            MessageBannerColor = Color.Transparent,
            UnableToRetrieveContentViewVisible = false,
            SelectedFanSpeed = FanSpeedType.Low,
            SelectedRunTime = 30,
            FirmwareProgress = "0%",
            CurrentFirmwareVersion = string.Empty,
            NewestFirmwareVersionAvailable = string.Empty,
            NetworkConnected = true,
            TimezoneList = new string[] { },
            TimezoneOnPhone = string.Empty,
            CurrentProductRegistrationInfo = new ProductRegistrationInfo(),
            PairingTimeStamp = null,
            PositiveExperience = false,
            Devices = new DevicesState(),
            ThingsCapabilities = new Dictionary<System.Guid, DeviceCapabilities>(),
            RobotSetUpProcess = new RobotSetUpProcessState(),
            User = new User(),
            Router = new RouterState(),
            Wifi = new WifiState(),
            Dash = new DashState(),

        };

        public bool NetworkConnected;

        public bool PositiveExperience;

        public string FirmwareProgress;

        public bool LoadingSpinnerVisible;

        public bool MessageBannerVisible;

        public string BannerMessage;

        public MessageBannerDataType MessageBannerDataType;

        public Color MessageBannerColor;

        public bool UnableToRetrieveContentViewVisible;

        public string TokenForRobot;

        public string ThingNameForRobot;

        /// <summary>
        /// Starts as None; the other Option fields are not set in Initial and keep the struct
        /// default.
        /// </summary>
        public Option<UserId> UserId;

        public ProductHistoryResult ProductHistoryResult;

        public List<DeviceHistory> CleanHistoryResult;

        public bool RetrieveHistoryFailed;

        public DownloadResults FirmwareFile;

        public NotifyFirmwareRequest FirmwareRequest;

        public string NewestFirmwareVersionAvailable;

        public string CurrentFirmwareVersion;

        public FirmwareObject CurrentFirmwareObject;

        public string AlertIcon;

        public string AlertTitle;

        public string AlertDescription;

        public string VideoUrl;

        public double GlobalValue;

        public Option<string> MqttUrl;

        public Option<string> SupportPageTitle;

        public Option<ModelType> CurrentModelType;

        public Option<string> CurrentModelNumber;

        public string[] TimezoneList;

        public string TimezoneOnPhone;

        public int ProvisioningPosition;

        public string SelectedWifiSsid;

        public string SelectedWifiSecurityType;

        public string SelectedWifiPassword;

        public int SelectedWifiChannel;

        public ProductRegistrationInfo CurrentProductRegistrationInfo;

        public FanSpeedType SelectedFanSpeed;

        public int SelectedRunTime;

        /// <summary>
        /// A reference held in a value type: all copies of State share the same source, so
        /// cancelling through one copy cancels for every copy.
        /// </summary>
        public CancellationTokenSource FinalizingCancellationTokenSource;

        public bool IsFilterStatusAlertDismissed;

        public bool IsDirtBinStatusAlertDismissed;

        public bool IsCarbonFilterCriticalAlertDismissed;

        public BlogPost SelectedBlogPost;

        public string SelectedVideoUrl;
        
        /// <summary>
        /// Nullable; Initial sets it to null, so no pairing time is recorded at start.
        /// </summary>
        public long? PairingTimeStamp;

        public NotificationPreferences NotificationPreferences;

        public DevicesState Devices;

        /// <summary>
        /// Keyed by Guid; starts as one empty dictionary shared by every copy of Initial.
        /// </summary>
        public Dictionary<System.Guid, DeviceCapabilities> ThingsCapabilities;

        public RobotSetUpProcessState RobotSetUpProcess;

        public User User;

        public RouterState Router;

        public WifiState Wifi;

        public DashState Dash;
    }
}
