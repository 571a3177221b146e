/*
 * Wizard step view that, while active, two-way binds the view model's product image, name and text
 * fields to its controls and wires the next command to a button, disposing every binding when
 * deactivated.
 */
using System.Reactive.Disposables;
using Obroria.RobotCore.Wizard;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Provisioning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NameRobotView : ObroriaContentView<NameRobotViewModel>, IDurableWizardView
    {
        public NameRobotView(NameRobotViewModel viewModel)
        {
            InitializeComponent();
            // Assigned before activation so the bindings created there start from this view model.
            ViewModel = viewModel;
            this.WhenActivated(
                disposable =>
                {
                    this.Bind(ViewModel, vm => vm.ProductImage, v => v.ProductImage.Source).DisposeWith(disposable);
                    this.Bind(ViewModel, vm => vm.Name, v => v.NameEntry.Text).DisposeWith(disposable);
                    this.BindCommand(ViewModel, vm => vm.NextCommand, v => v.NextButton).DisposeWith(disposable);
                    this.Bind(ViewModel, vm => vm.NameTitle, v => v.name_title.Text).DisposeWith(disposable);
                    this.Bind(ViewModel, vm => vm.NameBody, v => v.name_body.Text).DisposeWith(disposable);
                    this.Bind(ViewModel, vm => vm.NamePlaceholder, v => v.NameEntry.Placeholder).DisposeWith(disposable);
                });
        }

        /// <summary>
        /// Fixed key this view reports through IDurableWizardView, matching its class name.
        /// </summary>
        public string PageKey => "NameRobotView";
    }
}
