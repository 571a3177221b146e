/*
 * Maps a consumable product reply, grouped under ConsumableResponse into three parts. The product
 * part holds category, family, tags and per-key details. The content part is a list of images, and
 * the store part holds prices, availability, a link and a region. Prices and availability arrive
 * as strings, and loosely shaped fields are kept as plain objects.
 */
using System;
using System.Collections.Generic;
using Obroria.Models;
using Newtonsoft.Json;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class ConsumableProductResponse
    {
        /// <summary>
        /// Active stays null when the key is absent, so callers can tell unknown from false.
        /// </summary>
        [JsonProperty("active")]
        public Boolean? Active { get; set; }

        /// <summary>
        /// Hazards, like Specs and each RelatedProducts entry, stays untyped and holds whatever
        /// JSON token shape arrives.
        /// </summary>
        [JsonProperty("hazards")]
        public Object Hazards { get; set; }

        [JsonProperty("relatedProducts")]
        public IList<Object> RelatedProducts { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("specs")]
        public Object Specs { get; set; }

        /// <summary>
        /// Each key maps to one name, title and display name entry; indexing with an absent key
        /// throws, so TryGetValue reads it without an exception.
        /// </summary>
        [JsonProperty("details")]
        public Dictionary<string, LanguageBasedDataResponse> Details { get; set; }

        [JsonProperty("family")]
        public string Family { get; set; }

        [JsonProperty("sku")]
        public string Sku { get; set; }

        [JsonProperty("subcategory")]
        public string Subcategory { get; set; }

        [JsonProperty("tags")]
        public List<TagsResponse> Tags { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }

    public class TagsResponse
    {
        /// <summary>
        /// contentTag is read into TagName.
        /// </summary>
        [JsonProperty("contentTag")]
        public string TagName { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class LanguageBasedDataResponse
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }
    }

    public class ConsumableProductEcommerceResponse
    {
        /// <summary>
        /// Prices and availability arrive as strings, so any arithmetic or test on them needs a
        /// parse first.
        /// </summary>
        [JsonProperty("salePrice")]
        public string SalePrice { get; set; }

        [JsonProperty("available")]
        public string Available { get; set; }

        [JsonProperty("obroriaURL")]
        public string ObroriaURL { get; set; }

        [JsonProperty("mobilePrice")]
        public string MobilePrice { get; set; }

        [JsonProperty("erpPrice")]
        public string ErpPrice { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("sku")]
        public string Sku { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }
    }

    public class ImageResponse
    {
        /// <summary>
        /// ImageResponse uses public fields, which Newtonsoft binds the same way as properties.
        /// </summary>
        [JsonProperty("isPrimary")]
        public Boolean? IsPrimary;

        [JsonProperty("languageCode")]
        public string LanguageCode;

        [JsonProperty("region")]
        public string Region;

        [JsonProperty("url")]
        public string Url;

        [JsonProperty("id")]
        public string Id;

        [JsonProperty("sku")]
        public string Sku;

        [JsonProperty("type")]
        public string Type;
    }

    public class ConsumableProductContentResponse
    {
        /// <summary>
        /// The JSON key image holds a list, read into ImageList.
        /// </summary>
        [JsonProperty("image")]
        public List<ImageResponse> ImageList { get; set; }
    }

    
    public class ConsumableResponse
    {
        [JsonProperty("product")]
        public ConsumableProductResponse Product { get; set; }

        [JsonProperty("productContent")]
        public ConsumableProductContentResponse ProductContent { get; set; }

        [JsonProperty("productEcommerce")]
        public ConsumableProductEcommerceResponse ConsumableProductEcommerce { get; set; }

        /// <summary>
        /// This Sku sits beside the Sku inside Product; nothing here checks that the two agree.
        /// </summary>
        [JsonProperty("sku")]
        public string Sku { get; set; }
    }
}
