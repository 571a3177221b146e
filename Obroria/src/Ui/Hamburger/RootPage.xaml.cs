/*
 * Root master-detail page whose menu pane is shown split beside the detail page in portrait
 * orientation.
 */
using Xamarin.Forms;

namespace Obroria.Ui.Hamburger
{
	public partial class RootPage : MasterDetailPage
	{
		public RootPage()
		{
			InitializeComponent();
			MasterBehavior = MasterBehavior.SplitOnPortrait;
		}
	}
}
