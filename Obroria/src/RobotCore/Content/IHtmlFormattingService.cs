/*
 * Declares a single string-to-string transformation applied to HTML text.
 */
namespace Obroria.RobotCore.Content
{
    public interface IHtmlFormattingService
    {
        string FormatHtml(string html);
    }
}
