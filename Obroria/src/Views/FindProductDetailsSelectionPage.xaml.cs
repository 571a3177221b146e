/*
 * A Xamarin.Forms page that lists products from its view model, shows loading and error states
 * with a retry button, and passes a tapped product to the view model. Bindings and subscriptions
 * are created each time the page is activated and disposed when it is deactivated. The page logs a
 * view to analytics when it appears and clears the list's selection when it disappears.
 */
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Obroria.RobotCore;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindProductDetailsSelectionPage : ObroriaContentPage<FindProductDetailsSelectionPageViewModel>
    {
        readonly IAnalyticsService _analyticsService;

        public FindProductDetailsSelectionPage(FindProductDetailsSelectionPageViewModel viewModel, IAnalyticsService analyticsService)
        {
            InitializeComponent();

            _analyticsService = analyticsService;
            ViewModel = viewModel;

            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, vm => vm.Products, v => v.ProductsCollection.ItemsSource).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsLoading, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ErrorLoading, v => v.ErrorLoadingContainer.IsVisible).DisposeWith(disposable);
                // Binds through the constructor argument, which is the same object assigned to
                // ViewModel above.
                this.BindCommand(viewModel, vm => vm.ReloadCommand, v => v.TryAgainButton).DisposeWith(disposable);
                
                // Listen to ViewModel.ProductsObservable on UI Thread
                ViewModel.ProductsObservable
                            .ObserveOn(RxApp.MainThreadScheduler)
                            .Subscribe()
                            .DisposeWith(disposable);

                // Wraps SelectionChanged so the handler is attached on subscribe and detached when
                // the subscription is disposed.
                var selectionChangedObservable = Observable
                            .FromEventPattern<SelectionChangedEventArgs>(
                    ev => ProductsCollection.SelectionChanged += ev,
                    ev => ProductsCollection.SelectionChanged -= ev);

                selectionChangedObservable.Subscribe(async changeEvent =>
                {
                    // Only the first selected item is used, so an empty selection or any other
                    // item type does nothing.
                    var selection = changeEvent.EventArgs.CurrentSelection.FirstOrDefault();
                    if(selection is ProductSelectionModels model)
                    {
                        var completed = await ViewModel.OnProductSelected(model);
                        if(!completed)
                        {
                            // Clearing the selection lets the same product be tapped again. It
                            // raises SelectionChanged with an empty selection, which the type
                            // check above ignores.
                            ProductsCollection.SelectedItem = null;
                        }
                    }
                }).DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning to this page counts as another view.
            _analyticsService.TrackPageView(AnalyticsConstants.Pairing.FindProductDetailsSelectionPage);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Clearing here means no row stays highlighted after navigating back.
            ProductsCollection.SelectedItem = null;
        }
    }
}
