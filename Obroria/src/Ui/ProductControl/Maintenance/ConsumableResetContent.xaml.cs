/*
 * Drives a consumable-reset panel's header, description, optional formula picker and cancel/reset
 * buttons from the supplied view model through ReactiveUI bindings made on activation.
 */
using System.Reactive.Disposables;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl.Maintenance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumableResetContent : ObroriaContentView<ConsumableResetViewModel>
    {
        public ConsumableResetContent(ConsumableResetViewModel viewModel)
        {
            // Creates the named controls that the bindings below refer to.
            InitializeComponent();
            ViewModel = viewModel;

            // Bindings are rebuilt on each activation and disposed together on deactivation, so
            // none outlive the shown view.
            this.WhenActivated(disposable =>
            {
                this.Bind(ViewModel, vm => vm.TypeHeaderText, v => v.TypeResetHeader.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TypeResetText, v => v.TypeResetDescription.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DropDownIsVisible, v => v.TypeDropDown.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DropDownTitle, v => v.DropDownTitle.Text).DisposeWith(disposable);
                // Two-way: picking an entry writes its index to SelectedFormula, and changing
                // SelectedFormula moves the picker.
                this.Bind(ViewModel, vm => vm.SelectedFormula, v => v.FormulaPicker.SelectedIndex).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.FormulaList, v => v.FormulaPicker.ItemsSource).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ResetCommand, v => v.ResetButton).DisposeWith(disposable);

            });
        }
    }
}
