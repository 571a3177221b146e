/*
 * Shows the finalizing-complete wizard step: the XAML is loaded, the view model attached, and
 * while the view is active the image source and the next button are bound to the view model.
 */
using System.Reactive.Disposables;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.RobotCore.Wizard;

namespace Obroria.Ui.Provisioning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FinalizingCompleteView : ObroriaContentView<FinalizingCompleteViewModel>, IDurableWizardView
    {
        public FinalizingCompleteView(FinalizingCompleteViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            this.WhenActivated(disposable =>
            {
            	// Each binding is disposed on deactivation, so it is rebuilt on each activation.
            	this.Bind(ViewModel, vm 
                    => vm.FinalizingCompleteImage, v => v.FinalizingCompleteImage.Source).DisposeWith(disposable);

                this.BindCommand(ViewModel, vm 
                    => vm.NextCommand, v => v.NextButton, "Clicked").DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Fixed key, the same for every instance.
        /// </summary>
        public string PageKey => "FinalizingCompleteView";
    }
}
