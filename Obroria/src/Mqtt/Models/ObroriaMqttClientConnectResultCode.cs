namespace Obroria.Mqtt.Models
{
    /// <summary>
    /// Result code after connect attempt.
    /// </summary>
    public enum ObroriaMqttClientConnectResultCode
    {
        /// <summary>
        /// Connection was successfully established.
        /// </summary>
        Success,

        /// <summary>
        /// Connection failed.
        /// </summary>
        Failure
    }
}
