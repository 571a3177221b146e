/*
 * A XAML-built StackLayout that exposes one tap recognizer from its markup through a public field.
 */
using Obroria;
using Syncfusion.XForms.Expander;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControlV2.Replenishment
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReplenishmentCollapsable : StackLayout
    {
		public TapGestureRecognizer AutoReplenishmentLinkTapRecognizer;
        public ReplenishmentCollapsable()
		{
			InitializeComponent();
			// Runs after InitializeComponent because the XAML-named element is only set there.
			AutoReplenishmentLinkTapRecognizer = ARLearnMorePopout;
		}
	}
}
