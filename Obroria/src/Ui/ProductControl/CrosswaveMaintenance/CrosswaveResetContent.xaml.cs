/*
 * Shows a reset screen whose header, description, optional drop-down, formula picker and cancel
 * and reset buttons are bound to a view model supplied by the caller, with every binding active
 * only while the view is activated.
 */
using System.Reactive.Disposables;
using Obroria.ViewModels;
using ReactiveUI;

namespace Obroria.Ui.ProductControl.CrosswaveMaintenance
{
    public partial class CrosswaveResetContent : ObroriaContentView<CrosswaveResetViewModel>
    {
        public CrosswaveResetContent(CrosswaveResetViewModel viewModel)
        {
            InitializeComponent();

            // The view model is assigned before activation so the bindings set up below attach to
            // this instance.
            ViewModel = viewModel;

            // Bindings are recreated on each activation and disposed on deactivation through
            // DisposeWith.
            this.WhenActivated(disposable =>
            {
                this.Bind(ViewModel, vm => vm.TypeHeaderText, v => v.TypeResetHeader.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TypeResetText, v => v.TypeResetDescription.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DropDownIsVisible, v => v.TypeDropDown.IsVisible)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.DropDownTitle, v => v.DropDownTitle.Text)
                    .DisposeWith(disposable);
                // Two-way binding, so SelectedFormula holds the picker's selected index.
                this.Bind(ViewModel, vm => vm.SelectedFormula, v => v.FormulaPicker.SelectedIndex)
                    .DisposeWith(disposable);
                // One-way only: the list flows from the view model to the picker.
                this.OneWayBind(ViewModel, vm => vm.FormulaList, v => v.FormulaPicker.ItemsSource)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ResetCommand, v => v.ResetButton)
                    .DisposeWith(disposable);
            });
        }
    }
}
