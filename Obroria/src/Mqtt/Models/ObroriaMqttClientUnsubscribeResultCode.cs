namespace Obroria.Mqtt.Models
{
    /// <summary>
    /// Success is the zero value, so a default result reads as success.
    /// </summary>
    public enum ObroriaMqttClientUnsubscribeResultCode
    {
        /// <summary>
        /// Success
        /// </summary>
        Success,

        /// <summary>
        /// Some type of error occurred.
        /// </summary>
        Failure
    }
}
