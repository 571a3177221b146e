namespace Obroria.Mqtt.Models
{
    /// <summary>
    /// Granted is the zero value, so a default result reads as success.
    /// </summary>
    public enum ObroriaMqttClientSubscribeResultCode
    {
        /// <summary>
        /// Success
        /// </summary>
        Granted,
        /// <summary>
        /// Some type of error occured.
        /// </summary>
        Error
    }
}
