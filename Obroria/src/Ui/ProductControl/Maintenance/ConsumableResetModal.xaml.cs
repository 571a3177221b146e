/*
 * A popup that hosts a ConsumableResetContent. After loading its XAML, the constructor places the
 * given content in PopupContent.
 */
using Obroria.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Maintenance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ContentProperty(nameof(ConsumableResetContent))]
    public partial class ConsumableResetModal : ObroriaPopup
    {
        public ConsumableResetModal(ConsumableResetContent content)
        {
            InitializeComponent();

            PopupContent = content;
        }
    }
}
