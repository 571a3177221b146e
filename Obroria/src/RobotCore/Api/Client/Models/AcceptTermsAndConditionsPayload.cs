namespace Obroria.RobotCore.Api.Client.Models
{
    using Obroria.Models;
    using Newtonsoft.Json;

    /// <summary>
    /// Sent when the user accepts or declines terms and conditions. Wire names come from
    /// JsonProperty, so renaming the C# properties does not change the payload.
    /// </summary>
    public class AcceptTermsAndConditionsPayload : Record
    {
        /// <summary>
        /// The ID of the terms and conditions being accept or deny
        /// </summary>
        [JsonProperty("tandcId")]
        public string Id { get; set; }

        /// <summary>
        /// If the user has accepted the Terms and Conditions  
        /// </summary>
        [JsonProperty("accepted")]
        public bool Accepted { get; set; }
    }

    /// <summary>
    /// Payload that carries the region used to fetch terms and conditions.
    /// </summary>
    public class TermsAndConditionRegionPayload : Record
    {
        /// <summary>
        /// The region used for downloading terms and conditions.
        /// </summary>
        [JsonProperty("region")]
        public string Region { get; set; }
    }
}
