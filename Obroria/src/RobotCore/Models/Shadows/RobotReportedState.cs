using System.Collections.Generic;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Models.Shadows
{
    /// <summary>
    /// Reported half of the older shadow layout. A key absent from the JSON leaves its field null,
    /// so check Status, Command and UserConfig before use.
    /// </summary>
    public class RobotReportedState
    {
		/// <summary>
        /// general robot status information - current mode
        /// </summary>
        [JsonProperty("status")]
        public RobotShadowStateStatus Status;

        /// <summary>
        /// last command data processed by the robot - container with ID
        /// </summary>
        [JsonProperty("command")]
        public RobotCommand Command;

        /// <summary>
        /// current configuration of the robot
        /// </summary>
        [JsonProperty("userConfig")]
        public RobotUserConfig UserConfig;
    }

    /// <summary>
    /// The older desired state carries only a command. Settings changes are not expressed through
    /// this class.
    /// </summary>
    public class RobotDesiredState
    {
        /// <summary>
        /// updated configuration that the shadow is desired to change to
        /// </summary>
        [JsonProperty("command")]
        public RobotCommand Command;
    }

    /// <summary>
    /// Mode values are plain strings rather than enums, so an unfamiliar value from the robot still
    /// deserializes without error. FanOn, Connected and BrushOn are non-nullable, so a missing key
    /// reads as false and cannot be told apart from "off".
    /// </summary>
    public class RobotShadowStateStatus
    {
        /// <summary>
        /// current navigation mode the robot is actively cleaning with
        /// </summary>
        [JsonProperty("navMode")]
        public string NavMode { get; set; }

        /// <summary>
        /// current pump state the robot is cleaning with
        /// </summary>
        [JsonProperty("pumpMode")]
        public string PumpMode { get; set; }

        /// <summary>
        /// currently active cleaning mode the robot is operating in
        /// </summary>
        [JsonProperty("cleanMode")]
        public string CleanMode { get; set; }

        /// <summary>
        /// current fan mode the robot is cleaning with
        /// </summary>
        [JsonProperty("fanSpeed")]
        public string FanSpeed { get; set; }

        /// <summary>
        /// robot general state
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// rate of fluid being dispensed from the fluid reservoir
        /// </summary>
        [JsonProperty("fluidDispenseRate")]
        public string FluidDispenseRate { get; set; }

        /// <summary>
        /// shadow version that this state matches up with
        /// </summary>
        [JsonProperty("sv")]
        public string SV { get; set; }

        /// <summary>
        /// fan on is true is the vacuum function is turned on
        /// </summary>
        [JsonProperty("fanOn")]
        public bool FanOn { get; set; }

        /// <summary>
        /// is the device connected to the cloud and accepting commands
        /// </summary>
        [JsonProperty("connected")]
        public bool Connected { get; set; }

        /// <summary>
        /// does the unit have the brush on
        /// </summary>
        [JsonProperty("brushOn")]
        public bool BrushOn { get; set; }

        /// <summary>
        /// container of the performance data for the robot
        /// </summary>
        [JsonProperty("perf")]
        public Dictionary<string, PerfEntry> Perf { get; set; }

        /// <summary>
        /// dirt bin status - full and/or present (X7)
        /// </summary>
        [JsonProperty("dirtBin")]
        public Dirtbin DirtBin { get; set; }

        /// <summary>
        /// clean tank status - full and/or present (X7)
        /// </summary>
        [JsonProperty("cleanTank")]
        public CleanTank CleanTank { get; set; }
        /// <summary>
        /// container of the total hours the unit has been in operation
        /// </summary>
        [JsonProperty("hours")]
        public Hours Hours { get; set; }

        /// <summary>
        /// charging state of the robot and batter voltage
        /// </summary>
        [JsonProperty("battery")]
        public Battery Battery { get; set; }
        /// <summary>
        /// container of version information of the missions control and robot components across it's infrastructure
        /// </summary>
        [JsonProperty("version")]
        public RobotVersion Version { get; set; }

        /// <summary>
        /// container of the errors the robot is reporting
        /// </summary>
        [JsonProperty("errors")]
        public List<string> Errors { get; set; }

        /// <summary>
        /// value of how much area was covered in the current run
        /// </summary>
        [JsonProperty("cleanArea")]
        public string CleanArea { get; set; }
    }

    /// <summary>
    /// CommandId is a non-nullable int, so a missing "id" reads as 0 and a new instance writes 0.
    /// The nullable members keep "not set" distinct from false or zero.
    /// </summary>
    public class RobotCommand
    {
        /// <summary>
        /// ID of a command the robot is processing
        /// </summary>
        [JsonProperty("id")]
        public int CommandId;

        /// <summary>
        /// flag to send the unit back to the dock once it is finished cleaning - intermediate
        /// </summary>
        [JsonProperty("returnToDock")]
        public bool? ReturnToDock;

        /// <summary>
        /// cleaning general mode the robot is operating in command
        /// </summary>
        [JsonProperty("cleanDuration")]
        public int? CleanDuration;

        /// <summary>
        /// navigation mode the robot is operating in command
        /// </summary>
        [JsonProperty("nav")]
        public string Nav;

        /// <summary>
        /// state of the robot if sending a shadow to the unit
        /// </summary>
        [JsonProperty("state")]
        public string State;
        /// <summary>
        /// if command is sent by the tablet app, then cloud will automatically change this value to App, robot will disregard any other values
        /// </summary>
        [JsonProperty("commandSource")]
        public string CommandSource;
        /// <summary>
        /// pump control as of now "both" runs both with the brush where "water" only runs the water without the brush and "off" turns it off
        /// </summary>
        [JsonProperty("wet")]
        public WetMode Wet;
    }

    /// <summary>
    /// Root of the V3 shadow document, which nests reported and desired under "state".
    /// </summary>
    public class RobotShadowV3
    {
        [JsonProperty("state")]
        public RobotShadowV3State State;
    }

    public class RobotShadowV3State
    {
        [JsonProperty("reported")]
        public RobotReportedV3State ReportedState;
        [JsonProperty("desired")]
        public RobotV3DesiredState DesiredState;
    }

    /// <summary>
    /// Reported V3 state reuses RobotCommand, which has no "map" or "operationMode" members, so
    /// those keys are dropped when reading back a reported command. Settings uses the same
    /// RobotUserConfig as the older "userConfig" key.
    /// </summary>
    public class RobotReportedV3State
    {
        [JsonProperty("state")]
        public RobotShadowV3DeviceState State;
        [JsonProperty("command")]
        public RobotCommand Command;
        [JsonProperty("settings")]
        public RobotUserConfig Settings;
        [JsonProperty("mapcontrol")]
        public RobotMapControl MapControl;
        /// <summary>
        /// shadow version - incremented with each time the shadow is written to
        /// </summary>
        [JsonProperty("sv")]
        public string ShadowVersion;
        /// <summary>
        /// Same FirmwareConfig type as the multisurface shadow, so FindFirmwareInfoByType serves
        /// both layouts.
        /// </summary>
        [JsonProperty("config")]
        public Common.FirmwareConfig Config;    
    }

    /// <summary>
    /// Desired V3 state uses RobotV3Command, so map and operation-mode requests can only be sent,
    /// not read back through the reported command.
    /// </summary>
    public class RobotV3DesiredState
    {
        [JsonProperty("command")]
        public RobotV3Command Command;

        [JsonProperty("mapcontrol")]
        public RobotMapControl MapControl;
        [JsonProperty("state")]
        public RobotShadowV3DeviceState State;
    }

    /// <summary>
    /// Differs from RobotShadowStateStatus in ways that matter when porting code: navigation is
    /// under "nav" not "navMode", Connected is nullable, and errors are objects.
    /// </summary>
    public class RobotShadowV3DeviceState
    {
        /// <summary>
        /// current navigation mode the robot is actively cleaning with
        /// </summary>
        [JsonProperty("nav")]
        public string NavMode { get; set; }

        /// <summary>
        /// current pump state the robot is cleaning with
        /// </summary>
        [JsonProperty("pumpMode")]
        public string PumpMode { get; set; }
        /// <summary>
        /// currently active cleaning mode the robot is operating in
        /// </summary>
        [JsonProperty("cleanMode")]
        public string CleanMode { get; set; }

        /// <summary>
        /// current fan mode the robot is cleaning with
        /// </summary>
        [JsonProperty("fanSpeed")]
        public string FanSpeed { get; set; }

        /// <summary>
        /// robot general state
        /// </summary>
        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// rate of fluid being dispensed from the fluid reservoir
        /// </summary>
        [JsonProperty("fluidDispenseRate")]
        public string FluidDispenseRate { get; set; }

        /// <summary>
        /// shadow version that this state matches up with
        /// </summary>
        [JsonProperty("sv")]
        public string SV { get; set; }

        /// <summary>
        /// fan on is true is the vacuum function is turned on
        /// </summary>
        [JsonProperty("fanOn")]
        public bool FanOn { get; set; }
        /// <summary>
        /// is the device connected to the cloud and accepting commands
        /// </summary>
        [JsonProperty("connected")]
        public bool? Connected { get; set; }
        /// <summary>
        /// does the unit have the brush on
        /// </summary>
        [JsonProperty("brushOn")]
        public bool BrushOn { get; set; }

        /// <summary>
        /// container of the performance data for the robot
        /// </summary>
        [JsonProperty("perf")]
        public Dictionary<string, PerfEntry> Perf { get; set; }

        /// <summary>
        /// dirt bin status - full and/or present (X7)
        /// </summary>
        [JsonProperty("dirtBin")]
        public Dirtbin DirtBin { get; set; }
        /// <summary>
        /// clean tank status - full and/or present (X7)
        /// </summary>
        [JsonProperty("cleanTank")]
        public CleanTank CleanTank { get; set; }

        /// <summary>
        /// container of the total hours the unit has been in operation
        /// </summary>
        [JsonProperty("hours")]
        public Hours Hours { get; set; }

        /// <summary>
        /// charging state of the robot and batter voltage
        /// </summary>
        [JsonProperty("battery")]
        public Battery Battery { get; set; }
        /// <summary>
        /// container of version information of the missions control and robot components across it's infrastructure
        /// </summary>
        [JsonProperty("version")]
        public RobotVersion Version { get; set; }

        /// <summary>
        /// container of the errors the robot is reporting
        /// </summary>
        [JsonProperty("errors")]
        public List<Common.Errors> Errors { get; set; }

        /// <summary>
        /// value of how much area was covered in the current run
        /// </summary>
        [JsonProperty("cleanArea")]
        public string CleanArea { get; set; }

        /// <summary>
        /// Public fields rather than properties; Newtonsoft reads both, but binding or reflection
        /// that only looks at properties will miss these two.
        /// </summary>
        [JsonProperty("wet")]
        public WetMode Wet;

        [JsonProperty("wifi")]
        public Common.WiFi WifiState;

        [JsonProperty("serviceRequired")]
        public Service ServiceRequired { get; set; }
    }

    /// <summary>
    /// Copies every member of RobotCommand with the same keys and adds Map and OperationMode. Keep
    /// the shared members in step when either class changes.
    /// </summary>
    public class RobotV3Command
    {
        /// <summary>
        /// ID of a command the robot is processing
        /// </summary>
        [JsonProperty("id")]
        public int CommandId;

        /// <summary>
        /// flag to send the unit back to the dock once it is finished cleaning - intermediate
        /// </summary>
        [JsonProperty("returnToDock")]
        public bool? ReturnToDock;

        /// <summary>
        /// cleaning general mode the robot is operating in command
        /// </summary>
        [JsonProperty("cleanDuration")]
        public int? CleanDuration;

        /// <summary>
        /// navigation mode the robot is operating in command
        /// </summary>
        [JsonProperty("nav")]
        public string Nav;

        /// <summary>
        /// state of the robot if sending a shadow to the unit
        /// </summary>
        [JsonProperty("state")]
        public string State;
        /// <summary>
        /// if command is sent by the tablet app, then cloud will automatically change this value to App, robot will disregard any other values
        /// </summary>
        [JsonProperty("commandSource")]
        public string CommandSource;
        /// <summary>
        /// pump control as of now "both" runs both with the brush where "water" only runs the water without the brush and "off" turns it off
        /// </summary>
        [JsonProperty("wet")]
        public WetMode Wet;

        [JsonProperty("map")]
        public RobotMapCommand Map;

        /// <summary>
        /// indicates whether the unit should be in on-demand cleaning or area cleaning mode
        /// </summary>
        [JsonProperty("operationMode")]
        public string OperationMode;
    }

    /// <summary>
    /// Id and MapId are non-nullable, so a missing value reads as 0; AreaId and UpdRate are
    /// nullable and stay null. Cmd is an array here, while RobotMapCommand holds a single command.
    /// </summary>
    public class RobotMapControl
    {
        /// <summary>
        /// ID of a command the robot is processing
        /// </summary>
        [JsonProperty("id")]
        public int Id;

        [JsonProperty("data")]
        public string Data;

        [JsonProperty("mapid")]
        public int MapId;

        [JsonProperty("areaid")]
        public int? AreaId;

        /// <summary>
        /// Null when "cmd" is absent, not an empty array.
        /// </summary>
        [JsonProperty("cmd")]
        public MapDataCommand[] Cmd;

        /// <summary>
        /// Null when "pathRange" is absent; no length is enforced when deserializing.
        /// </summary>
        [JsonProperty("pathRange")]
        public int[] PathRange;

        [JsonProperty("commandSource")]
        public string CommandSource;

        [JsonProperty("updRate")]
        public int? UpdRate;
    }

    /// <summary>
    /// Every member is nullable, so a map command can carry just the fields that request needs.
    /// </summary>
    public class RobotMapCommand
    {
        [JsonProperty("data")]
        public string Data;

        [JsonProperty("mapid")]
        public int? MapId;

        [JsonProperty("areaid")]
        public int? AreaId;

        [JsonProperty("cmd")]
        public MapCommand Cmd;

        [JsonProperty("id")]
        public int? Id;
    }

    /// <summary>
    /// Wrapped in an object under the one-letter key "m" rather than sent as a bare string; both
    /// command classes and the V3 device state share this shape.
    /// </summary>
    public class WetMode
    {
        /// <summary>
        /// pump control as of now "both" runs both
        /// with the brush where "water" only runs the water without the brush and "off" turns it off
        /// </summary>
        [JsonProperty("m")]
        public string Mode;
    }

    /// <summary>
    /// ReturnToDock, CleanDuration and the schedule flags are non-nullable, so a missing key reads
    /// as false or 0.
    /// </summary>
    public class RobotUserConfig
    {
        /// <summary>
        /// flag to send the unit back to the dock once it is finished cleaning - intermediate
        /// </summary>
        [JsonProperty("returnToDock")]
        public bool ReturnToDock { get; set; }

        /// <summary>
        /// current fan mode the robot is cleaning with
        /// </summary>
        [JsonProperty("fanSpeed")]
        public string FanSpeed { get; set; }

        /// <summary>
        /// flag if just sending cleaning mode will not tell you the rate
        /// </summary>
        [JsonProperty("fluidDispenseRate")]
        public string FluidDispenseRate { get; set; }

        /// <summary>
        /// cleaning general mode the robot is operating in command
        /// </summary>
        [JsonProperty("cleanDuration")]
        public int CleanDuration { get; set; }
        /// <summary>
        /// cleaning pattern the robot is operating in command
        /// </summary>
        [JsonProperty("cleanMode")]
        public string CleanPattern { get; set; }



        /// <summary>
        /// shadow version that this state matches up with
        /// the shadow change was too large for a version number so version is in m+d+y
        /// </summary>
        [JsonProperty("sv")]
        public string SV { get; set; }

        /// <summary>
        /// does a schooling exist
        /// </summary>
        [JsonProperty("scheduleExist")]
        public bool ScheduleExist { get; set; }

        /// <summary>
        /// is the schedule enabled to trigger the robot automatically
        /// </summary>
        [JsonProperty("scheduleEnable")]
        public bool ScheduleEnable { get; set; }

        /// <summary>
        /// Null when the shadow has no "ui" block.
        /// </summary>
        [JsonProperty("ui")]
        public UserConfigUi Ui { get; set; }

        /// <summary>
        /// Only Volume is nullable; a missing brightness, dim or scroll rate reads as 0, which is
        /// indistinguishable from an explicit 0.
        /// </summary>
        public class UserConfigUi
        {
            /// <summary>
            /// language of the robot to though the screen and voice lines
            /// </summary>
            [JsonProperty("language")]
            public string Language { get; set; }

            /// <summary>
            /// LED brightness of robot
            /// </summary>
            [JsonProperty("brightness")]
            public int Brightness { get; set; }

            /// <summary>
            /// LED brightness when dim is enabled
            /// </summary>
            [JsonProperty("dim")]
            public int Dim { get; set; }

            /// <summary>
            /// sound level of the robot via speaker located at bottom left front of the unit
            /// </summary>
            [JsonProperty("volume")]
            public int? Volume { get; set; }

            /// <summary>
            /// scroll rate of the text rate on the robot screen
            /// </summary>
            [JsonProperty("scrollRate")]
            public int ScrollRate { get; set; }

            /// <summary>
            /// is the startup graphic enabled on where the robot starts to clean
            /// </summary>
            [JsonProperty("startupGraphic")]
            public bool StartupGraphic { get; set; }

            /// <summary>
            /// is the button sound enabled for the audible effects on the button push
            /// </summary>
            [JsonProperty("buzzerEnable")]
            public bool BuzzerEnabled { get; set; }

            /// <summary>
            /// is night mode on that will change the volume, led and robot voice name of the robot to quiet mode
            /// </summary>
            [JsonProperty("nightMode")]
            public bool NightMode { get; set; }
        }
    }
}
