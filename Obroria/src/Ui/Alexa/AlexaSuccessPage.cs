/*
 * Page that shows a done button and ties its tap to the view model's done command and its label to
 * the view model's text while the page is active.
 */
using Obroria.Controls;
using ReactiveUI;
using ReactiveUI.XamForms;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Alexa
{
    public partial class AlexaSuccessPage : ObroriaContentPage<AlexaSuccessViewModel>
	{
        public AlexaSuccessPage (AlexaSuccessViewModel viewModel)
		{
			InitializeComponent ();

            ViewModel = viewModel;

            // Each binding is passed to d so it is disposed when the page deactivates.
            this.WhenActivated(d =>
            {
                d(this.BindCommand(ViewModel, vm => vm.DoneCommand, v => v.DoneButton));
                d(this.OneWayBind(ViewModel, vm => vm.DoneButtonText, v => v.DoneButton.Text));
            });
        }
	}
}
