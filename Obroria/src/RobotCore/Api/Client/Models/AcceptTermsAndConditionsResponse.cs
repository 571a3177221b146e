namespace Obroria.RobotCore.Api.Client.Models
{
    using Obroria.Models;
    using Newtonsoft.Json;

    /// <summary>
    /// Reply to the accept call. Status is passed through as a raw string.
    /// </summary>
    public class AcceptTermsAndConditionsResponse : Record
    {
        /// <summary>
        ///  Status of the call to accept terms and conditions
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
