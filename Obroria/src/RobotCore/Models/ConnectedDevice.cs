/*
 * Holds one connected cleaning device's reported state as a record and derives answers from it:
 * which firmware updates still apply, whether the reported firmware versions are complete, whether
 * the device is in an error state, and which product type its model number maps to. The firmware
 * helpers all start from FirmwareUpdates and drop updates whose version equals the installed Wifi
 * or Main version, so those version fields must be current before they are asked. Product lookups
 * go through a static product service, and the OrNull variants turn an invalid model number into
 * null. Static helpers map battery and operation states to icon files and string tokens for
 * display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obroria.Constants;
using Obroria.Models;
using Obroria.RobotCore.Actions;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.Http;
using Obroria.RobotCore.Models.Things;
using Obroria.RobotCore.Products;
using Newtonsoft.Json;
using StructuredLogging;
using StructuredLogging.User;
using Xamarin.Forms;

namespace Obroria.RobotCore.Models
{
    public class ConnectedDevice : Record
    {
        /// <summary>
        /// Default display names per product line, kept as public static fields so other code can
        /// compare against them.
        /// </summary>
        public static readonly string SMARTCLEAN_DEFAULT_NAME = "SmartClean";
        public static readonly string ICONPET_DEFAULT_NAME = "ICONpet";
        public static readonly string CROSSWAVE_DEFAULT_NAME = "CrossWave";
        public static readonly string CLEANVIEW_DEFAULT_NAME = "CleanView";
        public static readonly string SMARTCLEAN_ERROR_VIDEO_URL = "https://youtu.be/tq3PwhN1Z7o";

        public ConnectedDeviceState DeviceState { get; set; }
        public ConnectedDeviceCommand DeviceCommand { get; set; }
        /// <summary>
        /// Sequence number of the state message this record was built from; nullable so a missing
        /// number stays distinct from zero.
        /// </summary>
        public int? MessageNumber { get; set; }
        public string ThingName { get; set; }
        public string Name { get; set; }
        public bool IsRegistered { get; set; }
        public string ModelNumber { get; set; }
        public string BaseModelNumber { get; set; }
        public string SerialNumber { get; set; }
        public bool IsConnected { get; set; }
        public bool IsSubscribedToMqtt { get; set; }
        public bool HasUnrecognizedShadow { get; set; }
        public OperationStatusType OperationMode { get; set; }
        public FanSpeedType FanSpeed { get; set; }
        public FluidDispenseRateType FluidDispenseRate { get; set; }
        public int CleanDuration { get; set; }
        public Dictionary<string, RecurringCleaning> Cleanings { get; set; }
        public string CleanTime { get; set; }
        public string NextScheduledClean { get; set; }
        public bool ReturnToDock { get; set; }
        public CleanPatternType CleanPattern { get; set; }
        public CleanArea CleanArea { get; set; }
        public BatteryState BatteryStatus { get; set; }
        public int BatteryLevel { get; set; }
        public bool IsCharging { get; set; }
        public DeviceServiceRecord ServiceRequired { get; set; }
        public bool DirtBinPresent { get; set; }
        public bool DirtBinFull { get; set; }
        public int? VoiceVolumeLevel { get; set; }
        public bool CleanTankPresent { get; set; }
        public bool CleanTankFull { get; set; }
        /// <summary>
        /// Single current code; HasError compares it against DeviceError.NoErrorCode, and
        /// ErrorCodeList carries any further codes separately.
        /// </summary>
        public string ErrorCode { get; set; }
        public IList<string> ErrorCodeList { get; set; }
        /// <summary>
        /// Installed Wifi and Main versions; GetFirmwareUpdates hides offered updates that match
        /// them, so stale values make already-installed updates show as pending.
        /// </summary>
        public string FirmwareWifiVersion { get; set; }
        public string FirmwareMainVersion { get; set; }
        public string FirmwareMainUIVersion { get; set; }
        public string LanguageVersion { get; set; }
        public string DurableUILanguage { get; set; }
        public List<ThingFirmwareUpdate> FirmwareUpdates { get; set; }
        public string LatestFirmwareVersion { get; set; }
        public string LatestFirmwareMainVersion { get; set; }
        public string LatestFirmwareMainUIVersion { get; set; }
        /// <summary>
        /// Computed on every read and not cached; an invalid model number is not caught here,
        /// unlike GetProductTypeOrNull.
        /// </summary>
        public ProductType ProductType => GetProductType(ModelNumber);
        public string TimezoneName { get; set; }
        public List<Job> Jobs { get; set; }

        public bool AutoUpdateEnabled { get; set; }

        public bool IsLanguageUpdateAvailable()
        {
            // A null FirmwareUpdates makes the count null, and null > 0 evaluates to false, so the
            // answer is false rather than an exception.
            var readyForUpdate = FirmwareUpdates?.FindAll(f => f.FirmwareType == Models.Things.FirmwareType.Language).Count();
            return readyForUpdate > 0;
        }

        public ThingFirmwareUpdate GetLanguageUpdate()
        {
            // Returns the first language update in list order, or null when the list is null or
            // holds none.
            return FirmwareUpdates?.FindAll(f => f.FirmwareType == Models.Things.FirmwareType.Language).FirstOrDefault();
        }

        public bool IsFirmwareUpdateAvailable(bool includeLanguage = false)
        {
            // Same null-to-false lifting as the language check: no update list means no update
            // available.
            var readyForUpdate = GetFirmwareUpdates(includeLanguage)?.Count();
            return readyForUpdate > 0;
        }

        public ThingFirmwareUpdate GetNextFirmwareUpdate(bool includeLanguage = false)
        {
            // Picks the update with the lowest Sequence, so updates are applied in sequence order
            // and not in list order.
            return GetFirmwareUpdates(includeLanguage)?.OrderBy(x => x.Sequence).FirstOrDefault();
        }

        public List<ThingFirmwareUpdate> GetFirmwareUpdates(bool includeLanguage = false)
        {
            // Three filters in order: drop Language updates unless asked for, then drop Wifi
            // updates equal to FirmwareWifiVersion, then Main updates equal to
            // FirmwareMainVersion; Language updates are never compared to LanguageVersion, and a
            // null list returns null.
            return FirmwareUpdates?.FindAll(f => includeLanguage || f.FirmwareType != Models.Things.FirmwareType.Language)
                                  .FindAll(f => f.FirmwareType != Models.Things.FirmwareType.Wifi || (f.FirmwareType == Models.Things.FirmwareType.Wifi && f.Version != FirmwareWifiVersion))
                                  .FindAll(f => f.FirmwareType != Models.Things.FirmwareType.Main || (f.FirmwareType == Models.Things.FirmwareType.Main && f.Version != FirmwareMainVersion));
        }

        public static string GetBaseModelNumberOrNull(string modelNumber)
        {
            try
            {
                // Null for an empty model number or an unknown product, and also when the product
                // service rejects the number.
                return GetProductType(modelNumber)?.BaseModelNumber;
            }
            catch (InvalidModelNumberException)
            {
                return null;
            }
        }

        public bool RequiresFirmwareType(Models.Things.FirmwareType firmwareType)
        {
            // Starts empty so any firmware type not handled below ends up false.
            string[] deviceList = new string[]{};

			switch(firmwareType)
            {
                case Models.Things.FirmwareType.Main:
                    deviceList = new string[] { "3377" };
                    break;

				case Models.Things.FirmwareType.Language:
                    deviceList = new string[] { "3377" };
					break;

				case Models.Things.FirmwareType.Wifi:
                    // Wifi firmware counts as required for every device, whatever its base model.
                    return true;
            }

            // For Main and Language, only the listed base model requires them; a null
            // BaseModelNumber never matches.
            return deviceList.Contains(BaseModelNumber);
        }

        public bool IsCurrentFirmwareAvailable()
        {
            // Starts true so a device that requires no firmware type still passes; each later
            // check runs only while the result is still true.
            bool rVal = true;

			if (RequiresFirmwareType(Models.Things.FirmwareType.Main))
			{
				rVal = !string.IsNullOrWhiteSpace(FirmwareMainVersion);
			}

            if(rVal && RequiresFirmwareType(Models.Things.FirmwareType.Wifi))
			{
				rVal = !string.IsNullOrWhiteSpace(FirmwareWifiVersion);
            }

            if (rVal && RequiresFirmwareType(Models.Things.FirmwareType.Language))
            {
                rVal = !string.IsNullOrWhiteSpace(LanguageVersion);
            }

            return rVal;
		}

        public static ProductType GetProductType(string modelNumber)
        {
            // Null or empty input gives null without calling the service.
            if (string.IsNullOrEmpty(modelNumber)) return null;
            return ProductService.StaticProductService.GetProductType(modelNumber);
        }

        public bool HasError()
        {
            // Needs a non-empty code that is not the no-error code (compared after upper-casing,
            // so "e0" also means no error) and a connected device; a disconnected device never
            // reports an error.
            return !string.IsNullOrEmpty(ErrorCode) && ErrorCode.ToUpper() != DeviceError.NoErrorCode && IsConnected;
        }

        public static ProductType GetProductTypeOrNull(string modelNumber)
        {
            try
            {
                // Same lookup as GetProductType, but an InvalidModelNumberException becomes null.
                return GetProductType(modelNumber);
            }
            catch (InvalidModelNumberException)
            {
                return null;
            }
        }

        public static ImageSource GetBatteryStateImage(bool isCharging, BatteryState batteryState, bool useWhiteIcons = false)
        {
            // Charging takes precedence over the battery level, so a charging device with a low
            // level still gets the charging icon.
            if (isCharging)
            {
                return useWhiteIcons ? ImageSource.FromFile("icon_white_battery_charging") : ImageSource.FromFile("icon_battery_charging");
            }
            else
            {
                switch (batteryState)
                {
                    case BatteryState.Full:
                    case BatteryState.High:
                        return useWhiteIcons ? ImageSource.FromFile("icon_white_battery_full") : ImageSource.FromFile("icon_battery_full");

                    case BatteryState.Medium:
                    case BatteryState.Partial:
                        return useWhiteIcons ? ImageSource.FromFile("icon_white_battery_mid") : ImageSource.FromFile("icon_battery_mid");

                    case BatteryState.Low:
                        // Low, Warning and Critical have no white variant and return the normal
                        // icon even when useWhiteIcons is true.
                        return ImageSource.FromFile("icon_battery_low");

                    case BatteryState.Warning:
                    case BatteryState.Critical:
                        return ImageSource.FromFile("icon_battery_empty");

                    default:
                        // Any unlisted state falls back to the full icon.
                        return ImageSource.FromFile("icon_battery_full");
                }
            }
        }
        
        public static string GetOperationStatusTypeStringToken(OperationStatusType operationStatus)
        {
            switch (operationStatus)
            {
                case OperationStatusType.Sleep:
                    return "robot_stopped_status";
                case OperationStatusType.StartingDocking:
                    return "robot_starting_docking_status";
                case OperationStatusType.Connecting:
                    return "durable_connecting_status";
                case OperationStatusType.Error:
                case OperationStatusType.ConnectedToMqtt:
                    // Error and ConnectedToMqtt yield an empty token, meaning no status text.
                    return string.Empty;
                default:
                    // Builds the token from the lower-cased enum name, so a value named Docking
                    // would give "robot_docking_status"; an undefined numeric value gives a null
                    // name and so "robot__status".
                    var statusTypeName = Enum.GetName(typeof(OperationStatusType), operationStatus)?.ToLower() ?? "";
                    return $"robot_{statusTypeName}_status";
            }
        }
    }
}
