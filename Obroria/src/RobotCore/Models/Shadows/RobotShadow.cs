using Newtonsoft.Json;

namespace Obroria.RobotCore.Models.Shadows
{
    /// <summary>
    /// Root of the older robot shadow document, which nests reported and desired under "state".
    /// </summary>
    public class RobotShadow
    {
        [JsonProperty("state")]
        public RobotShadowState State;
    }

    public class RobotShadowState
    {
        [JsonProperty("reported")]
        public RobotReportedState ReportedState;

        [JsonProperty("desired")]
        public RobotDesiredState DesiredState;
    }
}
