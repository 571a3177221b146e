/*
 * A popup that shows a ConsumableInformationContent, placing the supplied view into PopupContent
 * once its own XAML is built.
 */
using Obroria.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Maintenance
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[ContentProperty(nameof(ConsumableInformationContent))]
	public partial class ConsumableInformationModal : ObroriaPopup
    {
		public ConsumableInformationModal(ConsumableInformationContent content)
		{
			InitializeComponent();

			PopupContent = content;
		}
    }
}
