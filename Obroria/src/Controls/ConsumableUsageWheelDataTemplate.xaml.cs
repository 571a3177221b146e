/*
 * Code-behind for a XAML-compiled view whose generic base class is typed to
 * ProductControlCrosswaveX7ViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Obroria.ViewModels;
using Obroria.Ui;
using Obroria.Internationalization;

namespace Obroria.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumableUsageWheelDataTemplate : ObroriaContentView<ProductControlCrosswaveX7ViewModel>
    {
        public ConsumableUsageWheelDataTemplate()
        {
            // Builds the XAML-defined content; named elements from the markup are not usable
            // before this call.
            InitializeComponent();
        }
    }
}
