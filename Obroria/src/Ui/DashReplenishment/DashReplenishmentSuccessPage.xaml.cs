/*
 * A confirmation page with no navigation bar whose single button takes its text and action from
 * the view model; both bindings exist only while the page is active.
 */
using Obroria.Controls;
using Obroria.Ui.DashReplenishment;
using ReactiveUI;
using ReactiveUI.XamForms;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.DashReplenishment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashReplenishmentSuccessPage : ReactiveObroriaContentPage<DashReplenishmentSuccessViewModel>
	{
		public DashReplenishmentSuccessPage (DashReplenishmentSuccessViewModel viewModel)
		{
            InitializeComponent();
			// Set before activation so the bindings below have a view model to read.
			ViewModel = viewModel;
            NavigationPage.SetHasNavigationBar(this, false);
            // Bindings made here are disposed when the page deactivates, so repeated activations
            // don't stack them.
            this.WhenActivated(disposable =>
            {
                // Bind the view model text to the view.
                this.Bind(ViewModel,
                          vm => vm.NextCommandLabel,
                          v => v.NextButton.Text)
                    .DisposeWith(disposable);

                // Tapping NextButton runs NextCommand, and the button's enabled state follows
                // whether the command can execute.
                this.BindCommand(ViewModel,
                                  vm => vm.NextCommand,
                                  v => v.NextButton)
                    .DisposeWith(disposable);
            });
        }
	}
}
