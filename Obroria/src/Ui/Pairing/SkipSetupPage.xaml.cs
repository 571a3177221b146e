/*
 * Shows an injected SkipSetupView inside a popup, set as content once XAML loads.
 */
using Obroria.Controls;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Pairing
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SkipSetupPage : ObroriaPopup
	{
		public SkipSetupPage( SkipSetupView view )
		{
			InitializeComponent();

			PopupContent = view;
		}
	}
}
