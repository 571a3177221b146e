/*
 * Page shown after a product is registered, whose two buttons run view-model commands while the
 * page is active.
 */
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.Ui;
using Obroria.Ui.Effects;
using Obroria.ViewModels;
using FFImageLoading.Forms;
using ReactiveUI;
using Splat;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    public partial class ProductRegisteredPage : ObroriaContentPage<ProductRegisteredViewModel>
    {
        public ProductRegisteredPage(ProductRegisteredViewModel viewModel)
        {
            this.InitializeComponent();

            this.ViewModel = viewModel;

            // The bindings are made on each activation and disposed on deactivation, so showing
            // the page again does not stack duplicate bindings.
            this.WhenActivated(disposable =>
            {
                // The event name string picks the button event that runs the command.
                this.BindCommand(this.ViewModel, vm => vm.AddAnotherProduct, v => v.AddAnotherProductButton, "Clicked").DisposeWith(disposable);
                this.BindCommand(this.ViewModel, vm => vm.Done, v => v.DoneButton, "Clicked").DisposeWith(disposable);
            });
        }
    }
}
