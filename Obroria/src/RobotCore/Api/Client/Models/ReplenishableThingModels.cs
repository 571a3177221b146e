/*
 * JSON shapes for Dash Replenishment registrations. The response types give each product's thing
 * id, replenishment id, model, DRS token and ordered items.
 * ReplenishableThingsRegistrationResponse adds nothing to ReplenishableThingResponse, so one
 * registration reply reads exactly like one entry of the list reply. A single payload type is used
 * for every change, since unset fields are left out of the JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Obroria.Models;

namespace Obroria.RobotCore.Api.Client.Models
{
    /// <summary>
    /// A product's Dash Replenishment registration as the cloud keeps it.
    /// </summary>
    public class ReplenishableThingResponse : Record
    {
        [JsonProperty("thingId")]
        public string ThingId { get; set; }

        [JsonProperty("replenishmentId")]
        public string ReplenishmentId { get; set; }

        [JsonProperty("modelNumber")]
        public string ModelNumber { get; set; }

        [JsonProperty("drsToken")]
        public string DrsToken { get; set; }

        /// <summary>
        /// Keyed by a string the response supplies, each value holding only a delivery date; a
        /// reply with no orderedItems leaves this null rather than empty.
        /// </summary>
        [JsonProperty("orderedItems")]
        public Dictionary<string, ReplenishableOrderedItem> OrderedItems { get; set; }
    }

    /// <summary>
    /// A consumable on order.
    /// </summary>
    public class ReplenishableOrderedItem : Record
    {
        /// <summary>
        /// Kept as the raw string from the cloud; nothing here parses it into a date.
        /// </summary>
        [JsonProperty("expectedDeliveryDate")]
        public string ExpectedDeliveryDate { get; set; }
    }

    /// <summary>
    /// Unlike its entries, this list wrapper does not derive from Record.
    /// </summary>
    public class ReplenishableThingsResponse
    {
        [JsonProperty("things")]
        public List<ReplenishableThingResponse> Things { get; set; }
    }

    /// <summary>
    /// The answer to a registration: the registration as it now stands.
    /// </summary>
    public class ReplenishableThingsRegistrationResponse : ReplenishableThingResponse
    {
    }

    /// <summary>
    /// Registers, updates or removes a registration. Only the fields a call sets are sent.
    /// </summary>
    public class ReplenishableThingPayload
    {
        [JsonProperty("thingId", NullValueHandling = NullValueHandling.Ignore)]
        public string ThingId { get; set; }

        [JsonProperty("replenishmentId", NullValueHandling = NullValueHandling.Ignore)]
        public string ReplenishmentId { get; set; }

        [JsonProperty("modelNumber", NullValueHandling = NullValueHandling.Ignore)]
        public string ModelNumber { get; set; }

        [JsonProperty("authorizationCode", NullValueHandling = NullValueHandling.Ignore)]
        public string AuthorizationCode { get; set; }

        [JsonProperty("clientId", NullValueHandling = NullValueHandling.Ignore)]
        public string ClientId { get; set; }

        [JsonProperty("redirectUri", NullValueHandling = NullValueHandling.Ignore)]
        public string RedirectUri { get; set; }

        [JsonProperty("codeVerifier", NullValueHandling = NullValueHandling.Ignore)]
        public string CodeVerifier { get; set; }

        /// <summary>
        /// Nullable, so an unset inventory is left out of the JSON, while a set value of 0 is still
        /// sent as 0.
        /// </summary>
        [JsonProperty("onHandInventory", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? OnHandInventory { get; set; }
    }
}
