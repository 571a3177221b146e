/*
 * Holds a video's address, title and preview image address.
 */
namespace Obroria.Models
{
    public class VideoInfo
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string ImageUri { get; set; }
    }
}
