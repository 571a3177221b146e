namespace Obroria.Models
{
    /// <summary>
    /// Model for the blog posts.
    /// </summary>
    public class BlogPost
    {
        /// <summary>
        /// Title of the blog post.
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// When the post was written.
        /// </summary>
        public string Date { get; set; }
        /// <summary>
        /// Actual URL of the image for the post.
        /// </summary>
        public string ImageUrl { get; set; }
        /// <summary>
        /// Html contents of the blog post.
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// If the post has an external URL, it might be used under certain circumstances.
        /// </summary>
        public string ExternalUrl { get; set; }

        /// <summary>
        /// Date and externalUrl are optional and stay null when omitted. Date is kept as given text
        /// and is never parsed here; Content holds raw HTML.
        /// </summary>
        public BlogPost(string title, string imageUrl, string content, string date = null, string externalUrl = null)
        {
            Title = title;
            Date = date;
            ImageUrl = imageUrl;
            Content = content;
            ExternalUrl = externalUrl;
        }
    }
}
