/*
 * Newtonsoft.Json models for a multisurface unit's shadow document. The root holds a state with
 * reported and desired parts. Reported carries the device state, a command and firmware config;
 * desired carries only a command. Almost every flag is a nullable bool, so a key missing from the
 * JSON stays null and can be told apart from an explicit false.
 */
namespace Obroria.RobotCore.Models.Shadows
{
    using System.Collections.Generic;

    using Obroria.RobotCore.Models.Shadows.Common;

    using Newtonsoft.Json;

    public class X7MultisurfaceShadow
    {
        [JsonProperty("state")]
        public MultisurfaceShadowState State;
    }

    public class MultisurfaceShadowState
    {
        [JsonProperty("reported")]
        public MultisurfaceReportedState ReportedState;

        [JsonProperty("desired")]
        public MultisurfaceDesiredState DesiredState;
    }

    public class MultisurfaceReportedState
    {
        [JsonProperty("state")]
        public MultisurfaceShadowStateInfo State;

        [JsonProperty("command")]
        public MultisurfaceShadowCommand Command;

        /// <summary>
        /// The field name differs from its JSON key "config". FindFirmwareInfoByType on this object
        /// searches each module's "sw" list for a firmware type. For WiFi it falls back to the
        /// "app" label, and it returns null when nothing matches.
        /// </summary>
        [JsonProperty("config")]
        public FirmwareConfig FirmwareVersionInfo;
    }

    public class MultisurfaceDesiredState
    {
        [JsonProperty("command")]
        public MultisurfaceShadowCommand Command;
    }

    public class MultisurfaceShadowStateInfo
    {
        [JsonProperty("battery")]
        public MultisurfaceShadowBattery Battery;

        [JsonProperty("dirtBin")]
        public MultisurfaceDirtBin DirtBin;

        [JsonProperty("foot")]
        public MultisurfaceFootStatus FootStatus;

        [JsonProperty("cleanTank")]
        public MultisurfaceCleanTankStatus CleanTankStatus;

        [JsonProperty("unit")]
        public MultisurfaceUnitStatus UnitStatus;

        /// <summary>
        /// Reuses Common.Errors, so each entry is an error code under "ec" and a message under
        /// "msg". This differs from the plain string list used by RobotShadowStateStatus.
        /// </summary>
        [JsonProperty("errors")]
        public List<Errors> ErrorDetails;

        /// <summary>
        /// Common.WiFi flags for access point, mobile connection, cloud connection and disabled,
        /// all nullable.
        /// </summary>
        [JsonProperty("wifi")]
        public WiFi WifiState;
    }

    public class MultisurfaceShadowBattery
    {
        [JsonProperty("isCharging")]
        public bool? IsCharging;

        [JsonProperty("state")]
        public string BatteryState;
    }

    public class MultisurfaceDirtBin
    {
        [JsonProperty("isFull")]
        public bool? IsFull;

        [JsonProperty("isPresent")]
        public bool? IsPresent;
    }

    public class MultisurfaceFootStatus
    {
        [JsonProperty("brushOn")]
        public bool? BrushOn;

        [JsonProperty("detent")]
        public bool? DetentActive;

        [JsonProperty("powerOn")]
        public bool? PowerOn;

        [JsonProperty("pumpOn")]
        public bool? PumpOn;
    }

    public class MultisurfaceCleanTankStatus
    {
        [JsonProperty("isFull")]
        public bool? IsFull;

        [JsonProperty("isPresent")]
        public bool? IsPresent;
    }

    public class MultisurfaceUnitStatus
    {
        [JsonProperty("cleanOut")]
        public bool? CleanOutRunning;

        [JsonProperty("fanOn")]
        public bool? FanOn;

        [JsonProperty("powerOn")]
        public bool? PowerOn;

        [JsonProperty("docked")]
        public bool? Docked;

        /// <summary>
        /// The operational, brush and pump modes are kept as raw strings rather than enums. Any
        /// value the device reports therefore deserializes as sent.
        /// </summary>
        [JsonProperty("mode")]
        public string CurrentOperationalMode;

        [JsonProperty("brushMode")]
        public string CurrentBrushMode;

        [JsonProperty("pumpMode")]
        public string CurrentPumpMode;
    }

    public class MultisurfaceShadowCommand
    {
        /// <summary>
        /// Only telemetry is modelled in this command. Its update rate is read from the "updRate"
        /// key in seconds and stays null when absent.
        /// </summary>
        [JsonProperty("telem")]
        public TelemetryStream Telemetry;
    }
}
