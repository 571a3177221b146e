/*
 * Shows a firmware-update success screen as a wizard step, binding its image and Done button to
 * the injected view model while the view is active.
 */
using Obroria.Internationalization;
using Obroria.RobotCore.Wizard;
using Obroria.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Provisioning
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FirmwareUpdateSuccessView : ObroriaContentView<FirmwareUpdateSuccessViewModel>, IDurableWizardView
	{
		public FirmwareUpdateSuccessView( FirmwareUpdateSuccessViewModel viewModel )
		{
			InitializeComponent();

			ViewModel = viewModel;
			// Bindings are made on each activation and released through the disposable when the
			// view deactivates.
			this.WhenActivated( disposable =>
			{
				this.Bind( ViewModel, vm => vm.FirmwareUpdateSuccessImage, v => v.FirmwareUpdateSuccessImage.Source ).DisposeWith( disposable );
				this.BindCommand( ViewModel, vm => vm.NextCommand, v => v.DoneButton, "Clicked" ).DisposeWith( disposable );

			} );
		}

		/// <summary>
		/// Constant key this view exposes through IDurableWizardView.
		/// </summary>
		public string PageKey => "FirmwareUpdateSuccessView";
	}
}
