using System.Collections.Generic;
using Newtonsoft.Json;
using Obroria.RobotCore.Models.Shadows.Common;

namespace Obroria.RobotCore.Models.Shadows
{
    /// <summary>
    /// The air purifier's shadow document: what the unit reports, and the command it was asked to
    /// run.
    /// </summary>
    public class AirCareShadow
    {
        [JsonProperty("state")]
        public AirCareShadowState State;
    }

    public class AirCareShadowState
    {
        [JsonProperty("reported")]
        public AirCareReportedState ReportedState;

        [JsonProperty("desired")]
        public AirCareDesiredState DesiredState;
    }

    public class AirCareReportedState
    {
        [JsonProperty("state")]
        public AirCareUnitState State;

        [JsonProperty("command")]
        public AirCareCommand Command;

        [JsonProperty("config")]
        public FirmwareConfig FirmwareVersionInfo;
    }

    public class AirCareDesiredState
    {
        [JsonProperty("command")]
        public AirCareCommand Command;
    }

    public class AirCareUnitState
    {
        /// <summary>
        /// "yes" while the unit is on.
        /// </summary>
        [JsonProperty("unit")]
        public string UnitState;

        [JsonProperty("mode")]
        public AirCareMode Mode;

        [JsonProperty("display")]
        public AirCareDisplay Display;

        [JsonProperty("errors")]
        public List<Errors> Error;

        [JsonProperty("wifi")]
        public WiFi WifiState;
    }

    /// <summary>
    /// What the unit is asked to do; only the members set are sent.
    /// </summary>
    public class AirCareCommand
    {
        [JsonProperty("powerOn", NullValueHandling = NullValueHandling.Ignore)]
        public bool? PowerOnUnit;

        [JsonProperty("mode", NullValueHandling = NullValueHandling.Ignore)]
        public AirCareMode Mode;

        [JsonProperty("display", NullValueHandling = NullValueHandling.Ignore)]
        public AirCareDisplay Display;

        [JsonProperty("telem", NullValueHandling = NullValueHandling.Ignore)]
        public TelemetryStream Telemetry;
    }

    public class AirCareMode
    {
        /// <summary>
        /// The fan setting the unit runs at.
        /// </summary>
        [JsonProperty("fan", NullValueHandling = NullValueHandling.Ignore)]
        public string FanSetting;

        /// <summary>
        /// The fan setting asked for.
        /// </summary>
        [JsonProperty("fanSpeed", NullValueHandling = NullValueHandling.Ignore)]
        public string FanSpeedSetting;
    }

    public class AirCareDisplay
    {
        [JsonProperty("mode")]
        public string DisplayMode;
    }
}
