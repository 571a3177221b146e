/*
 * Popup page that takes its view model through the constructor and lets that view model decide
 * whether the back button is ignored.
 */
using Obroria.Rest.Models;
using Obroria.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Modals
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MultiOptionModal : ReactivePopupPage<MultiOptionModalViewModel>
	{
		public MultiOptionModal(MultiOptionModalViewModel viewModel)
		{
			InitializeComponent();

			ViewModel = viewModel;
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the back press as handled, so the popup stays open while
			// BackButtonDisabled is true.
			return ViewModel.BackButtonDisabled;
		}
	}
}
