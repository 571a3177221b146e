namespace Obroria.Mqtt.Models
{
    /// <summary>
    /// Subscription quality of service
    /// </summary>
    public enum QualityOfService
    {
        /// <summary>
        /// Best Effort
        /// </summary>
        Zero,

        /// <summary>
        /// At least once
        /// </summary>
        One
    }
}
