/*
 * Maps the CrossWave 3 multisurface unit's shadow JSON, state.reported.status, for Newtonsoft.Json
 * to fill. Only the reported side is mapped; there is no desired block here, unlike the robot and
 * air purifier shadows.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Models.Shadows
{
    /// <summary>
    /// The shadow layout of the CrossWave 3 multisurface unit, which reports a single status block.
    /// </summary>
    public class CW3MultisurfaceShadow
    {
        [JsonProperty("state")]
        public CW3MultisurfaceShadowState State;
    }

    public class CW3MultisurfaceShadowState
    {
        [JsonProperty("reported")]
        public CW3MultisurfaceReportedState ReportedState;
    }

    public class CW3MultisurfaceReportedState
    {
        [JsonProperty("status")]
        public CW3MultisurfaceStatus Status;
    }

    public class CW3MultisurfaceStatus
    {
        /// <summary>
        /// A plain bool, so a missing key reads as false.
        /// </summary>
        [JsonProperty("connected")]
        public bool Connected;

        [JsonProperty("battery")]
        public CW3MultisurfaceBattery Battery;

        [JsonProperty("version")]
        public CW3MultisurfaceVersion Version;

        /// <summary>
        /// Reuses the robot's Dirtbin type, whose isFull and isPresent are nullable.
        /// </summary>
        [JsonProperty("dirtBin")]
        public Dirtbin Dirtbin;

        /// <summary>
        /// Error codes are kept as plain strings. The list is null when the key is absent.
        /// </summary>
        [JsonProperty("errors")]
        public List<string> Errors;
    }

    public class CW3MultisurfaceBattery
    {
        [JsonProperty("state")]
        public string State;

        /// <summary>
        /// Nullable, so a missing key stays distinct from false, unlike Connected.
        /// </summary>
        [JsonProperty("isCharging")]
        public bool? IsCharging;

        /// <summary>
        /// Percent.
        /// </summary>
        [JsonProperty("level")]
        public double Level;
    }

    public class CW3MultisurfaceVersion
    {
        /// <summary>
        /// The Wi-Fi module's firmware version, as the unit sent it.
        /// </summary>
        [JsonProperty("wifi")]
        public string WiFi;
    }
}
