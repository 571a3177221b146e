namespace Obroria.RobotCore.Models.Shadows.Common
{
    using System.Collections.Generic;

    using Obroria.RobotCore.Models.Things;
    using Obroria.Utils;

    using Newtonsoft.Json;

    public class Errors
    {
        [JsonProperty("ec")]
        public string ErrorCode;

        [JsonProperty("msg")]
        public string ErrorMsg;
    }

    public class WiFi
    {
        [JsonProperty("apOn")]
        public bool? AccessPointOn;

        [JsonProperty("mobileConn")]
        public bool? IsMobileDeviceConnected;

        [JsonProperty("connected")]
        public bool? ConnectedToCloud;

        [JsonProperty("disabled")]
        public bool? Disabled;
    }

    public class ServiceObroriaConfig
    {
        [JsonProperty("fan")]
        public string FanServiceStatus;

        [JsonProperty("filter")]
        public string FilterServiceStatus;

        [JsonProperty("brush")]
        public string BrushServiceStatus;

        [JsonProperty("wheelLeft")]
        public string WheelLeftServiceStatus;

        [JsonProperty("wheelRight")]
        public string WheelRightFilterServiceStatus;

        [JsonProperty("vac")]
        public string VacuumServiceStatus;
    }

    public class WiFiSettings
    {
        [JsonProperty("apEnabled")]
        public bool? AccessPointEnabled;
    }

    public class FanConfig
    {
        [JsonProperty("s")]
        public int? Speed;

        [JsonProperty("m")]
        public string SpeedMode;
    }

    public class TelemetryStream
    {
        [JsonProperty("updRate")]
        public int? UpdateRateInSeconds;
    }

    /// <summary>
    /// Firmware versions as a list of hardware modules, each holding a list of software entries.
    /// </summary>
    public class FirmwareConfig
    {
        [JsonProperty("hw")]
        public List<HardwareConfig> VersionInfo;

        /// <summary>
        /// FindFirmwareInfoByType uses the literal "app" rather than these fields, so changing
        /// these values does not change the lookup.
        /// </summary>
        public static readonly string WIFI_VERSION_KEY = "app";
        public static readonly string WIFI_MODULE_KEY = "wifi";

        /// <summary>
        /// Walks the modules in list order and returns the first match, or null when none matches.
        /// VersionInfo must be non-null or the loop throws.
        /// </summary>
        public SoftwareConfig FindFirmwareInfoByType(FirmwareType firmwareType)
        {
            string firmwareKey = firmwareType.GetDescription();

            //the wifi module will send a different WIFI_VERISON_KEY from what we are passing in so we need to filter on the wifi module
            //and if it is present change the firmwatekey to a WIFI_VERSION_KEY
            foreach (var moduleFirmware in VersionInfo)
            {          
                // need to find the main cpu version info
                if (moduleFirmware.ModuleName == "stm")
                {
                    // Triggered by any module whose "label" equals "stm" exactly (case-sensitive,
                    // unlike the other label matches). When a module is labelled with the key, its
                    // "app" entry is returned at once; otherwise the search goes on below.
                    var stmInfo = VersionInfo.Find(s => s.ModuleName.Equals(firmwareKey, System.StringComparison.OrdinalIgnoreCase));
                    if (stmInfo != null)
                        return stmInfo.SoftwareVersions.Find(s => s.FirmwareType.Equals("app", System.StringComparison.OrdinalIgnoreCase));
                }

                // Label matches ignore case, so "WiFi" and "wifi" are the same key.
                var firmwareInfo = moduleFirmware.SoftwareVersions.Find(s => s.FirmwareType.Equals(firmwareKey, System.StringComparison.OrdinalIgnoreCase));
                /* Newer shadows may not contain the requested key for the WiFi module; in that case the "app" key
                 * is used, as the WiFi module reports its version number under the "app" key.
                 * New Shadow versions - Stm versions
                 * "sw": [ { "ver": "6.0.0.5", "label": "boot", "descriptor": "6.0.0.5_27244_13-12-2021_BK_BOOT" }, 
                 * { "ver": "3.1.0.59", "label": "pic32", "descriptor": "3.1.0.59_53558_20-01-2022_BK_PIC" }, 
                 * { "ver": "3.1.0.59", "label": "app", "descriptor": "3.1.0.59_53558_20-01-2022_BK_APP" } ]
                 */
                if (firmwareInfo == null && firmwareType == FirmwareType.Wifi)
                {
                    // Only Wifi falls back to "app". The reassignment persists, so every later
                    // module in the loop is searched for "app" too.
                    firmwareKey = "app";
                    firmwareInfo = moduleFirmware.SoftwareVersions.Find(s => s.FirmwareType.Equals(firmwareKey, System.StringComparison.OrdinalIgnoreCase));
                }

                if (firmwareInfo != null)
                    return firmwareInfo;
            }

            return null;
        }
    }

    /// <summary>
    /// At module level "ver" and "label" hold the module's version and name; the same keys in
    /// SoftwareConfig hold each entry's version and type.
    /// </summary>
    public class HardwareConfig
    {
        [JsonProperty("ver")]
        public string ModuleVersion;

        [JsonProperty("label")]
        public string ModuleName;

        [JsonProperty("sw")]
        public List<SoftwareConfig> SoftwareVersions;
    }

    public class SoftwareConfig
    {
        [JsonProperty("ver")]
        public string FirmwareVersion;

        [JsonProperty("label")]
        public string FirmwareType;

        [JsonProperty("descriptor")]
        public string Descriptor;
    }
}
