using Newtonsoft.Json;

namespace Obroria.RobotCore.Pairing
{
    /// <summary>
    /// What the robot wrote down about its last attempt to join the home network.
    /// </summary>
    public class PairingLog
    {
        /// <summary>
        /// 1 when the robot saw the network, -1 when it did not.
        /// </summary>
        [JsonProperty("homeNetworkFound")]
        public int HomeNetworkFound { get; set; }

        [JsonProperty("connect")]
        public bool Connect { get; set; }

        [JsonProperty("ssid")]
        public string Ssid { get; set; }
    }
}
