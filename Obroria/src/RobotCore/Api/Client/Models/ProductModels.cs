/*
 * Models for product registration, store lists and capabilities, each derived from Record and
 * mapped to JSON through Newtonsoft attributes. RegisterProductPayload is sent to the cloud, while
 * the other types are read from replies, and ThingsCapabilitiesResponse holds one capability list
 * per product name.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Obroria.Models;
using Obroria.RobotCore.Devices;

namespace Obroria.RobotCore.Api.Client.Models
{
    /// <summary>
    /// Registers a product for its warranty.
    /// </summary>
    public class RegisterProductPayload : Record
    {
        /// <summary>
        /// Left out of the JSON when null, while a null model, serial or location is still sent as
        /// an explicit null.
        /// </summary>
        [JsonProperty("thingName", NullValueHandling = NullValueHandling.Ignore)]
        public string ThingName { get; set; }

        [JsonProperty("modelNumber")]
        public string ModelNumber { get; set; }

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so an unset purchase date is sent as DateTime.MinValue instead
        /// of being left out.
        /// </summary>
        [JsonProperty("datePurchased")]
        public DateTime DatePurchased { get; set; }

        [JsonProperty("purchaseLocation")]
        public string PurchaseLocation { get; set; }
    }

    /// <summary>
    /// The stores of a country where the products are sold.
    /// </summary>
    public class PurchaseLocationsResult : Record
    {
        [JsonProperty("stores")]
        public IList<PurchaseLocation> Stores { get; set; }
    }

    public class PurchaseLocation : Record
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }

    /// <summary>
    /// What each of the user's products can do.
    /// </summary>
    public class ThingsCapabilitiesResponse : Record
    {
        [JsonProperty("things")]
        public ThingCapabilities[] Things { get; set; }

        public class ThingCapabilities : Record
        {
            [JsonProperty("thingName")]
            public string ThingName { get; set; }

            [JsonProperty("capabilities")]
            public ThingCapability[] Capabilities { get; set; }
        }
    }
}
