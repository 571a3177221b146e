/*
 * Wraps camera-permission content supplied by the caller in a popup built from compiled XAML.
 */
using Obroria.Controls;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Pairing.QRCode.Alert
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraPermissionAlertView : ObroriaPopup
    {
        public CameraPermissionAlertView(CameraPermissionAlertViewContent alertContent)
        {
            InitializeComponent();

            // The shown content comes from the constructor argument, so each alert shows what its
            // caller passed in.
            PopupContent = alertContent;
        }
    }
}
