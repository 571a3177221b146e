/*
 * Displays a consumable's icon, header and description from a ConsumableInformationViewModel and
 * ties the OK button to its CancelCommand. The bindings are created each time the view activates
 * and are disposed together when it deactivates.
 */
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Maintenance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumableInformationContent : ObroriaContentView<ConsumableInformationViewModel>
    {
	    public ConsumableInformationContent(ConsumableInformationViewModel viewModel)
	    {
		    // The XAML elements are built first because the bindings target these named elements,
		    // and the ViewModel is set before activation can bind to it.
		    InitializeComponent();

		    ViewModel = viewModel;
		    SetupBindings();
	    }

	    private void SetupBindings()
	    {
		    this.WhenActivated(disposable =>
		    {
			    this.Bind(ViewModel, vm => vm.ConsumableTypeIcon, v => v.ConsumableTypeIcon.Source).DisposeWith(disposable);

			    this.Bind(ViewModel, vm => vm.ConsumableTypeHeader, v => v.ConsumableTypeHeader.Text).DisposeWith(disposable);

			    this.Bind(ViewModel, vm => vm.ConsumableTypeDescription, v => v.ConsumableTypeDescription.Text).DisposeWith(disposable);

				this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.OkButton, nameof(Button.Clicked)).DisposeWith(disposable);
		    });
	    }
    }
}
