/*
 * Hosts a DebugLogUploadedView as popup content and sends popup closing to that view instead of
 * closing here.
 */
using Obroria.Controls;

namespace Obroria.Views {
	public partial class DebugLogUploadedPage : ObroriaPopup {
        private readonly DebugLogUploadedView _content;

		public DebugLogUploadedPage (DebugLogUploadedView content) {
			InitializeComponent ();

            _content = content;
            PopupContent = content;
		}

        /// <summary>
        /// Closing goes through the view, so it runs the view model's close command.
        /// </summary>
        public override void ClosePopup(object sender, System.EventArgs e) {
            _content.ClosePopup();
        }
	}
}
