/*
 * Hosts a popup whose layout receives the given alert content view right after the XAML components
 * are initialized.
 */
using Obroria.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Alerts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorAlert : ObroriaPopup
    {
        public ErrorAlert(ErrorAlertContent alertContent)
        {
            InitializeComponent();
            AlertContentLayout.Children.Add(alertContent);
        }
    }
}
