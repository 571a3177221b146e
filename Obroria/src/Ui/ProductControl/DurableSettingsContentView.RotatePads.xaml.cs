using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DurableSettingsContentView : ObroriaContentView<Obroria.ViewModels.DurableSettingsContentViewModel>
    {
    }
}
