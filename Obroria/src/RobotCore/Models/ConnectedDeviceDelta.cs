/*
 * Carries a partial update to a device's state, where each nullable field can be left null to tell
 * an absent value apart from false or zero. Product-specific raw values sit in two nested types,
 * one for multisurface devices and one for robots, and stay unparsed strings or raw JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obroria.RobotCore.Models
{
    public class ConnectedDeviceDelta
    {
        public ConnectedDeviceState DeviceState { get; set; }
        public ConnectedDeviceCommand DeviceCommand { get; set; }
        public MultisurfaceDeviceDelta MultisurfaceDelta { get; set; }
        public RobotDeviceDelta RobotDelta { get; set; }
        public int? MessageNumber { get; set; }
        public bool? IsConnected { get; set; }
        public string ErrorCode { get; set; }
        /// <summary>
        /// A concrete List here, while ConnectedDevice exposes ErrorCodeList as IList.
        /// </summary>
        public List<string> ErrorCodeList { get; set; }
        public string FirmwareWifiVersion { get; set; }
        public string FirmwareMainVersion { get; set; }
        public string FirmwareMainUIVersion { get; set; }
        public string LanguageVersion { get; set; }
        public bool? IsCharging { get; set; }
        public bool? DirtBinFull { get; set; }
        public bool? DirtBinPresent { get; set; }
        public bool? CleanTankFull { get; set; }
        public bool? CleanTankPresent { get; set; }
        public string DurableUILanguage { get; set; }
        public int? BatteryLevel { get; set; }
        public int? CleanDuration { get; set; }
        public int? VoiceVolumeLevel { get; set; }
    }

    public class MultisurfaceDeviceDelta
    {
        /// <summary>
        /// Kept as an unparsed string for multisurface devices.
        /// </summary>
        public string RawBatteryStatus { get; set; }
    }

    public class RobotDeviceDelta
    {
        /// <summary>
        /// Held as raw JSON text for robots, unlike the string form used by the multisurface delta.
        /// </summary>
        public JRaw RawBatteryStatus { get; set; }
        public string RawFanSpeed { get; set; }
        public string RawOperationMode { get; set; }
        public string RawCleanArea { get; set; }
        public string RawFluidDispenseRate { get; set; }
        public DeviceServiceRecord ServiceRequired { get; set; }
    }

}
