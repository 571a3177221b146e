/*
 * Defines the JSON shape of a content item and a converter that picks the concrete type from the
 * "contentType" field. "video" yields VideoContent. Any other value, a missing field or an
 * exception while reading the field yields a plain ContentItem.
 */
using System;
using Obroria.Models;
using Obroria.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Obroria.RobotCore.Content.Models
{
    /// <summary>
    /// Routes every deserialization of ContentItem and its subtypes through ContentItemConverter.
    /// </summary>
    [JsonConverter(typeof(ContentItemConverter))]
    public class ContentItem : Record
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("contentType")]
        public ContentType Type { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("languageCode")]
        public string LanguageCode { get; set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("sku")]
        public string Sku { get; set; }

        /// <summary>
        /// Compact UTC timestamp format: year through seconds, with literal T and Z characters.
        /// </summary>
        public static string DateTimeFormat = "yyyyMMdd'T'HHmmss'Z'";

    }

    public class ContentItemConverter : JsonCreationConverter<ContentItem>
    {
        protected override ContentItem Create(Type objectType, JObject jObject)
        {
            try
            {
                if(jObject.ContainsKey("contentType")){

                    var contentType = jObject["contentType"].Value<string>();

                    // The match is case-sensitive, so "Video" falls back to a plain ContentItem.
                    switch (contentType)
                    {
                        case "video":
                            return new VideoContent();
                    }
                }

                return new ContentItem();
            }
            catch (Exception e)
            {
                // A contentType that cannot be read as a string falls back to ContentItem instead
                // of failing the whole deserialization.
                var error = e.Message;

                return new ContentItem();
            }
        }
    }
}
