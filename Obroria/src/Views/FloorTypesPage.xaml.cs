/*
 * Reactive page that takes its view model through the constructor and, while active, binds the
 * view model's floor type card list to the list control's items.
 */
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FloorTypesPage : ReactiveObroriaContentPage<FloorTypesViewModel>
    {
        public FloorTypesPage (FloorTypesViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            this.WhenActivated(disposable =>
            {
                // Bind is two-way; DisposeWith ends it when the page deactivates, and the next
                // activation creates it again.
                this.Bind(viewModel, vm => vm.FloorTypeCardList, v => v.FloorTypeList.ItemsSource).DisposeWith(disposable);
            });
        }
    }
}
