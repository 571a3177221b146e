/*
 * Subtype that ContentItemConverter creates for contentType "video", adding video and image URLs.
 */
using Newtonsoft.Json;

namespace Obroria.RobotCore.Content.Models
{
    public class VideoContent : ContentItem
    {
        [JsonProperty("videoUrl")]
        public string VideoUrl { get; set; }

        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        /* Injected at runtime */
        public string Html { get; set; }
        public string Javascript { get; set; }

    }
}
