/*
 * Hosts an error content view, built and supplied by the caller, inside a popup.
 */
using Obroria.Controls;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.NotificationCenter
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationCenterErrorPopup : ObroriaPopup
    {
        public NotificationCenterErrorPopup(NotificationCenterErrorPopupContent content)
        {
            InitializeComponent();

            // Assigned only after InitializeComponent has built the popup's XAML-defined parts.
            PopupContent = content;
        }
    }
}
