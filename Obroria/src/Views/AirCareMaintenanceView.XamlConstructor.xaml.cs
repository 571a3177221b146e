/*
 * Code-behind for a Xamarin.Forms view, compiled from XAML, whose base class is parameterized with
 * AirCareMaintenanceViewModel.
 */
using Obroria.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Controls;
using Obroria.Ui;
namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AirCareMaintenanceView : ObroriaContentView<AirCareMaintenanceViewModel>
    {
        public AirCareMaintenanceView()
        {
            // Builds the controls declared in the paired XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
