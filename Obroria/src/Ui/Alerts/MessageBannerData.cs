/*
 * Holds the text, colour, type and visibility of a message banner and its related modal.
 */
using Obroria.Models;
using Xamarin.Forms;

namespace Obroria.Ui.Alerts
{
    public class MessageBannerData : Record
	{
		public string BannerMessage { get; set; }
		/// <summary>
		/// Title and body of the modal that belongs to the banner, separate from the short banner
		/// message.
		/// </summary>
		public string BannerModalTitle { get; set; }
		public string BannerModalBody { get; set; }
		public MessageBannerDataType MessageBannerDataType { get; set; }
		public Color BannerColor { get; set; }
		public bool IsVisible { get; set; }
	}
}
