/*
 * Carries the icon file name, texts and optional video link for one error alert.
 */
using Obroria.Models;

namespace Obroria.Ui.Alerts
{
    public class ErrorAlertData : Record
	{
		public string Icon { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public string VideoUrl { get; set; }

		public bool HasVideo { get; set; } = false;
	}
}
