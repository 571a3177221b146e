/*
 * Shows two filter-life text passages from its view model in a modal and wires a button to close
 * it; bindings exist only while the view is active.
 */
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.ProductControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterInfoModalContent : ObroriaContentView<FilterInfoViewModel>
    {
        public FilterInfoModalContent(FilterInfoViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;

            // Bindings are recreated on each activation and disposed on deactivation.
            this.WhenActivated(disposable =>
            {
                this.Bind(ViewModel, vm => vm.FilterLifeBody1, v => v.FilterLifeBody1.Text)
                       .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.FilterLifeBody2, v => v.FilterLifeBody2.Text)
                       .DisposeWith(disposable);
                // Binds to the constructor argument, not the ViewModel property.
                this.BindCommand(viewModel, vm => vm.CloseModalCommand, v => v.PrimaryActionButton)
                        .DisposeWith(disposable);
            });
        }
    }
}
