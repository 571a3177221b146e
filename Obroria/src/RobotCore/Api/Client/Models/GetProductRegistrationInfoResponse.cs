/*
 * Maps the registeredProducts array into ProductRegistrationInfo records; it stays null when the
 * key is missing.
 */
using Newtonsoft.Json;
using Obroria.Models;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class GetProductRegistrationInfoResponse : Record
    {
        [JsonProperty("registeredProducts")]
        public ProductRegistrationInfo[] ProductRegistrationRecords { get; set; }
    }
}
