namespace Obroria.RobotCore.Content
{
    /// <summary>
    /// Makes an HTML fragment from the cloud a whole page sized for the phone's screen.
    /// </summary>
    public class HtmlFormattingService : IHtmlFormattingService
    {
        public string FormatHtml(string html)
        {
            if (html != null && html.TrimStart().StartsWith("<html", System.StringComparison.OrdinalIgnoreCase))
                return html;
            return "<html><head><meta name=\"viewport\" content=\"width=device-width, initial-scale=1\"></head><body>" + html + "</body></html>";
        }
    }
}
