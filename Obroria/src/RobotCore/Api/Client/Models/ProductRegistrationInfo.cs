/*
 * Product registration record with PascalCase JSON names, plus a helper that formats the purchase
 * date for display.
 */
using Obroria.Internationalization;
using Obroria.Models;
using Obroria.Utils;
using Newtonsoft.Json;
using System;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class ProductRegistrationInfo : Record
    {
        /// <summary>
        /// The JSON "Sku" value is stored in ModelNumber.
        /// </summary>
        [JsonProperty(PropertyName = "Sku")]
        public string ModelNumber { get; set; }

        [JsonProperty(PropertyName = "SerialNumber")]
        public string SerialNumber { get; set; }

        [JsonProperty(PropertyName = "DatePurchased")]
        public DateTime DatePurchased { get; set; }

        [JsonProperty(PropertyName = "PurchaseLocation")]
        public string PurchaseLocation { get; set; }

        [JsonProperty(PropertyName = "ProductDesc")]
        public string ProductDesc { get; set; }

        [JsonProperty(PropertyName = "AssetId")]
        public string AssetId { get; set; }

        /// <summary>
        /// Returns an empty string when DatePurchased is DateTime.MinValue, the default a missing
        /// date leaves; otherwise DateUtils formats the date with the given culture service.
        /// </summary>
        public string GetDisplayDate(ICultureService cultureService)
        {
            return DatePurchased != DateTime.MinValue
                ? DateUtils.GetFormattedDay(cultureService, DatePurchased)
                : string.Empty;
        }
    }
}
