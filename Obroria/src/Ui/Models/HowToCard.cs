namespace Obroria.Ui.Models
{
    /// <summary>
    /// One card of a how-to carousel; CardNumberLabel ("2 of 3") is filled in once all cards exist.
    /// </summary>
    public class HowToCard
    {
        public HowToCard(string header, string content, string image, string videoUrl, int cardIndex)
        {
            Header = header;
            Content = content;
            Image = image;
            VideoUrl = videoUrl;
            CardIndex = cardIndex;
        }

        public string Header { get; }

        public string Content { get; }

        public string Image { get; }

        public string VideoUrl { get; }

        public int CardIndex { get; }

        public string CardNumberLabel { get; set; }
    }
}
