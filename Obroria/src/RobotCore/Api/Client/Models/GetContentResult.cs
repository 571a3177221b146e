/*
 * Maps a content response into its metadata from meta and its list of content items from items.
 */
using Obroria.Models;
using Obroria.RobotCore.Content.Models;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Obroria.RobotCore.Api.Client.Models
{
    public class GetContentResult : Record
    { 
        [JsonProperty("meta")]
        public ContentMetadata Metadata { get; set; }

        [JsonProperty("items")]
        public List<ContentItem> Content { get; set; }
    }
}
