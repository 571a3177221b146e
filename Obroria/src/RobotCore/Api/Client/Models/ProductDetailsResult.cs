/*
 * Product-detail models. ProductDetails gathers a product, its consumables under string keys,
 * videos, user guides, limit criteria and a replenishment link, with the Consumable, Image,
 * ecommerce and content classes filling those parts. ProductDetailsResult and its content types
 * form a separate, JSON-annotated shape that places similar limits at top level. Most classes here
 * have no JsonProperty names, so any binding relies on the member names as written.
 */
using Obroria.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Obroria.RobotCore.Api.Client.Models
{
    /// <summary>
    /// Prices and availability are strings, so no numeric or boolean parsing happens here; callers
    /// convert them.
    /// </summary>
    public class ConsumableProductEcommerce : Record
    {
        public string SalePrice { get; set; }
        public string Available { get; set; }
        public string MobilePrice { get; set; }
        public string ErpPrice { get; set; }
        public string Id { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string ObroriaURL { get; set; }
        public string Region { get; set; }
        public string Sku { get; set; }
        public string Image { get; set; }
    }

    /// <summary>
    /// One image record for a SKU, with region, language code and a primary flag for choosing among
    /// several images.
    /// </summary>
    public class Image : Record
    {
        public bool IsPrimary { get; set; }
        public string LanguageCode { get; set; }
        public string Region { get; set; }
        public string Url { get; set; }
        public string Id { get; set; }
        public string Sku { get; set; }
        public string Type { get; set; }
    }

    public class ConsumableProductContent
    {
        /// <summary>
        /// Holds Image records; nothing here selects the primary one.
        /// </summary>
        public List<Image> ImageList { get; set; }
    }

    public class Consumable: Record
    {
        public ConsumableProductResponse Product { get; set; }
        public ConsumableProductContent ProductContent { get; set; }
        public ConsumableProductEcommerce CosumableProductEcommerce { get; set; }
    }

    public class Product : Record
    {
        /// <summary>
        /// SKUs of related products, as plain strings.
        /// </summary>
        public List<string> RelatedProducts { get; set; }
        public string Category { get; set; }
        /// <summary>
        /// Localized names and titles keyed by string; lookups need the exact key text.
        /// </summary>
        public Dictionary<string, LanguageBasedData> Details { get; set; }
        public string Family { get; set; }
        public string Sku { get; set; }
        public string Subcategory { get; set; }
    }

    public class LanguageBasedData
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Usage limits: maximum filter and brush session times, maximum formula volume, and a
    /// per-consumable life limit in hours keyed by string.
    /// </summary>
    public class Criteria : Record
    {
        public long FilterSessionTimeMax { get; set; }
        public long BrushSessionTimeMax { get; set; }
        /// <summary>
        /// This is an int, while the two time limits are long.
        /// </summary>
        public int FormulaSessionVolumeMax { get; set; }
        public Dictionary<string,long> ConsumableMaxLifeHours { get; set; }
    }

    public class ProductEcommerce : Record
    {
        public string AmazonASIN { get; set; }
        public string SalePrice { get; set; }
        public string Available { get; set; }
        public string Currency { get; set; }
        public string ObroriaURL { get; set; }
        public string MobilePrice { get; set; }
        public string Vat { get; set; }
        public string ErpPrice { get; set; }
        public string Region { get; set; }
        public string Id { get; set; }
        public string Sku { get; set; }
    }

    /// <summary>
    /// Dates are typed differently from StaticContent: PostDate is a string here, and RemoveDate is
    /// a non-nullable DateTime that stays DateTime.MinValue when not supplied.
    /// </summary>
    public class DynamicContent
    {
        public string HeaderImage { get; set; }
        public string PostDate { get; set; }
        public string LanguageCode { get; set; }
        public DateTime RemoveDate { get; set; }
        /// <summary>
        /// Typed as Object so it accepts any shape; readers must check the runtime type before use.
        /// </summary>
        public Object TitleImage { get; set; }
        public string Id { get; set; }
        public string Sku { get; set; }
        public List<string> Tags { get; set; }
        public string Body { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// A list of strings here, while StaticContent types the same member as a list of Object.
        /// </summary>
        public IList<string> CountryAvailability { get; set; }
    }

    /// <summary>
    /// PostDate here is a DateTime, unlike DynamicContent's string PostDate; DisplayDate is text.
    /// </summary>
    public class StaticContent
    {
        public DateTime PostDate { get; set; }
        public string LanguageCode { get; set; }
        public string Id { get; set; }
        public string DisplayDate { get; set; }
        public string Sku { get; set; }
        public IList<string> Tags { get; set; }
        public string Body { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public List<Object> CountryAvailability { get; set; }
    }

    public class ProductDetailsVideo : Record
    {
        public string Title { get; set; }
        public string Thumbnail { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// Tags is a public field, not a property like the other members.
        /// </summary>
        public List<String> Tags;
    }

    /// <summary>
    /// Who last changed a user guide and when, both held as strings.
    /// </summary>
    public class ModifiedHistory
    {
        public string UpdateDate;
        public string UserId;
    }

    /// <summary>
    /// Uses public fields throughout, two of them (isAvailable, isPrimary) in lower camel case, so
    /// name-based binding and reflection see fields rather than properties.
    /// </summary>
    public class ProductDetailsUserGuide : Record
    {
        public string Id;
        public bool isAvailable;
        public bool isPrimary;
        public string LanguageCode;
        public ModifiedHistory ModifiedHistory;
        public string Name;
        public string Region;
        public string Sku;
        public List<string> Tag;
        public string Thumbnail;
        public string Title;
        public string Type;
        public string Url;
    }

    /// <summary>
    /// Holds only the call-to-action link, as a public field.
    /// </summary>
    public class ObroriaAutoReplenishmentConfig : Record
    {
        public string CallToActionUrl;
    }

    /// <summary>
    /// Top-level detail record for one SKU that ties the classes above together.
    /// </summary>
    public class ProductDetails : Record
    {
        public string Sku { get; set; }
        public List<ProductDetailsVideo> Videos { get; set; }
        public List<ProductDetailsUserGuide> UserGuides { get; set; }
        /// <summary>
        /// Each key maps to a list, so one key can hold several consumables; reading a key that may
        /// be missing needs TryGetValue or ContainsKey to avoid KeyNotFoundException.
        /// </summary>
        public Dictionary<string, List<Consumable>> Consumables { get; set; }
        public Product Product { get; set; }
        public Criteria Criteria { get; set; }
        public ObroriaAutoReplenishmentConfig ObroriaAutoReplenishment { get; set; }
        public string TutorialUrl { get; set; }
    }

    /// <summary>
    /// Guide entry in the annotated result shape, with only a title and URL.
    /// </summary>
    public class ProductDetailsUserGuideResult: Record
    {
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }
    }

    public class ProductDetailsVideoResult : Record
    {
        /// <summary>
        /// Title reads the "name" member, and ImageUrl below reads "image".
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "image")]
        public string ImageUrl { get; set; }

        [JsonProperty(PropertyName = "url")]
        public string Url { get; set; }
    }

    /// <summary>
    /// Videos and guides of the annotated result; either list is null when its member is absent.
    /// </summary>
    public class ProductDetailsContentResult: Record
    {
        [JsonProperty(PropertyName = "videos")]
        public List<ProductDetailsVideoResult> Videos { get; set; }

        [JsonProperty(PropertyName = "userGuides")]
        public List<ProductDetailsUserGuideResult> UserGuides { get; set; }
    }

    /// <summary>
    /// Annotated product details response: identity, region ISO code, model name, content and
    /// consumption limits.
    /// </summary>
    public class ProductDetailsResult : Record
    {
        [JsonProperty(PropertyName = "sku")]
        public string Sku { get; set; }

        [JsonProperty(PropertyName = "regionIso")]
        public string RegionIso { get; set; }

        /// <summary>
        /// Reads "name" into ModelName.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string ModelName { get; set; }

        [JsonProperty(PropertyName = "content")]
        public ProductDetailsContentResult Content { get; set; }

        /// <summary>
        /// Here "criteria" is itself the per-consumable hours map, whereas the Criteria class nests
        /// that map beside the session limits.
        /// </summary>
        [JsonProperty(PropertyName = "criteria")]
        public Dictionary<string, long> ConsumableMaxLifeHours { get; set; }

        /// <summary>
        /// Public fields rather than properties, placed at top level instead of under "criteria"; a
        /// missing member leaves 0.
        /// </summary>
        [JsonProperty(PropertyName = "filterSessionTimeMax")]
        public long FilterSessionTimeMax;

        [JsonProperty(PropertyName = "brushSessionTimeMax")]
        public long BrushSessionTimeMax;
    }
}
