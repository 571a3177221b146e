/*
 * Models feature flags and their JSON field names. The response nests two wrappers, outer key
 * "items" and inner key "Items", around the array of flags that lookups match on feature, sku and
 * region.
 */
using Obroria.Models;
using Newtonsoft.Json;

namespace Obroria.Status.Models
{
    public class FeatureStatusFlag : Record
    {
        [JsonProperty("stage")]
        public string Stage { get; set; }
        [JsonProperty("appSpec")]
        public string Appspec { get; set; }
        [JsonProperty("feature")]
        public string Feature { get; set; }
        [JsonProperty("status")]
        public bool Status { get; set; }
        [JsonProperty("region")]
        public string Region { get; set; }
        [JsonProperty("sku")]
        public string Sku { get; set; }
    }

    public class FlagStatusResultWrapperResponse
    {
        [JsonProperty("items")]
        public FlagStatusResultItemsWrapper Item { get; set; }
    }

    public class FlagStatusResultItemsWrapper
    {
        [JsonProperty("Items")]
        public FeatureStatusFlag[] Items { get; set; }
    }
}
