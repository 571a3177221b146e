/*
 * Maps the product details reply. It carries the SKU, the product record, and content with videos,
 * documents and a tutorial link. It also holds consumables grouped by string key, usage criteria,
 * an auto-replenishment link and a local cache expiry. The nested types mirror the JSON keys one
 * to one. Prices and time maximums stay strings, while optional numbers and flags are nullable so
 * an absent key reads as null. CacheExpiryDate is the only member that never goes to or comes from
 * JSON.
 */
using Obroria.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class ProductResponse
    {
        [JsonProperty("relatedProducts")]
        public List<string> RelatedProducts { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("details")]
        public Dictionary<string, LanguageBasedDataResponse> Details { get; set; }

        [JsonProperty("family")]
        public string Family { get; set; }

        [JsonProperty("sku")]
        public string Sku { get; set; }

        [JsonProperty("subcategory")]
        public string Subcategory { get; set; }
    }

    public class CriteriaResponse
    {
        /// <summary>
        /// The time maximums come as strings, while the formula volume maximum is a nullable int
        /// that stays null when absent.
        /// </summary>
        [JsonProperty("filterSessionTimeMax")]
        public string FilterSessionTimeMax { get; set; }

        [JsonProperty("brushSessionTimeMax")]
        public string BrushSessionTimeMax { get; set; }

        [JsonProperty("formulaSessionVolumeMax")]
        public int? FormulaSessionVolumeMax { get; set; }
    }

    public class ProductEcommerceResponse
    {
        /// <summary>
        /// Unlike the consumable store data, this also carries an ASIN, a currency and VAT.
        /// </summary>
        [JsonProperty("amazonASIN")]
        public string AmazonASIN { get; set; }

        [JsonProperty("salePrice")]
        public string SalePrice { get; set; }

        [JsonProperty("available")]
        public string Available { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("obroriaURL")]
        public string ObroriaURL { get; set; }

        [JsonProperty("mobilePrice")]
        public string MobilePrice { get; set; }

        [JsonProperty("vat")]
        public string Vat { get; set; }

        [JsonProperty("erpPrice")]
        public string ErpPrice { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("sku")]
        public string Sku { get; set; }
    }

    /// <summary>
    /// Video entries use public fields, which Newtonsoft binds the same way as properties; Tags is
    /// the one property here.
    /// </summary>
    public class VideoResponse
    {
        [JsonProperty("id")]
        public string Id;

        [JsonProperty("isPrimary")]
        public Boolean? IsPrimary;

        [JsonProperty("languageCode")]
        public string LanguageCode;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("region")]
        public string Region;

        [JsonProperty("sku")]
        public string Sku;

        [JsonProperty("thumbnail")]
        public string Thumbnail;

        [JsonProperty("type")]
        public string Type;

        [JsonProperty("url")]
        public string Url;

        /// <summary>
        /// DisplayPriority is null when the key is missing, so any sort on it has to handle null.
        /// </summary>
        [JsonProperty("displayPriority")]
        public int? DisplayPriority;

        [JsonProperty("tags")]
        public List<string> Tags { get; set; }
    }

    /// <summary>
    /// Both the update date and the user id stay strings.
    /// </summary>
    public class ModifiedHistoryResponse
    {
        [JsonProperty("updateDate")]
        public string UpdateDate;

        [JsonProperty("userId")]
        public string UserId;
    }

    public class DocumentResponse
    {
        [JsonProperty("id")]
        public string Id;

        /// <summary>
        /// isAvailable keeps its lower-case name and is null when the key is absent.
        /// </summary>
        [JsonProperty("isAvailable")]
        public Boolean? isAvailable;

        [JsonProperty("languageCode")]
        public string LanguageCode;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("region")]
        public string Region;

        [JsonProperty("sku")]
        public string Sku;

        [JsonProperty("thumbnail")]
        public string Thumbnail;

        [JsonProperty("title")]
        public string Title;

        [JsonProperty("type")]
        public string Type;

        [JsonProperty("url")]
        public string Url;
    }

    public class ProductContentResponse
    {
        [JsonProperty("video")]
        public List<VideoResponse> VideoResponseList { get; set; }

        [JsonProperty("document")]
        public List<DocumentResponse> DocumentResponseList { get; set; }

        /// <summary>
        /// tutorial is a single URL string, unlike the video and document lists.
        /// </summary>
        [JsonProperty("tutorial")]
        public string TutorialUrl { get; set; }
    }

    public class ObroriaAutoReplenishmentResponse
    {
        [JsonProperty ("callToActionUrl")]
        public string CallToActionUrl { get; set; }
    }

    public class GetProductDetailsResponse : Record
    {
        [JsonProperty("sku")]
        public string Sku { get; set; }

        [JsonProperty("productContent")]
        public ProductContentResponse ProductContent { get; set; }

        /// <summary>
        /// Each key maps to a list of consumables; indexing with an absent key throws, so
        /// TryGetValue reads it without an exception.
        /// </summary>
        [JsonProperty("consumables")]
        public Dictionary<string, List<ConsumableResponse>> Consumables { get; set; }

        [JsonProperty("product")]
        public ProductResponse Product { get; set; }

        [JsonProperty("criteria")]
        public CriteriaResponse Criteria { get; set; }

        [JsonProperty("obroriaAutoReplenishment")]
        public ObroriaAutoReplenishmentResponse ObroriaAutoReplenishment { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of serialization, so it is set after download and is
        /// DateTimeOffset.MinValue on a fresh parse.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset CacheExpiryDate { get; set; }
    }
}
