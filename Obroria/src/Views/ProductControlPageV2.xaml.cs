/*
 * Connects a product control view model to this page's controls and passes page and app lifecycle
 * events to an IProductController. Each activation creates ReactiveUI bindings for the robot name,
 * the tab selection, online and offline visibility, the carousel items and position, three buttons
 * and the loading spinner. Every binding is added to the activation disposable, so all of them are
 * removed together when the page deactivates. Both page appearing and app resume call the
 * controller's OnAppearing, and both disappearing and sleep call OnDisappearing. Carousel item
 * changes send the new page's type to the controller.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.Helpers;
using Obroria.Models;
using Obroria.Ui;
using Obroria.Ui.ProductControlV2;
using Obroria.ViewModels;
using ReactiveUI;
using StructuredLogging;
using Xamarin.Forms;
using Obroria.RobotCore;

namespace Obroria.Views
{
    public partial class ProductControlPageV2 : ObroriaContentPage<ProductControlViewModelV2>, IAppStateAware
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly IProductController _productController;
        private IProductControlPageType _currentPage;

        public ProductControlPageV2(ProductControlViewModelV2 viewModel, IAnalyticsService analyticsService, IProductController productController)
        {
            InitializeComponent();
            ViewModel = viewModel;
            _analyticsService = analyticsService;
            _productController = productController;
            _productController.ClearPageRegistrations();

            this.WhenActivated(disposable =>
            {
                // Each activation supplies a new disposable, so the controller is given the
                // current one before the bindings below are attached to it.
                productController.Disposable = disposable;
                productController.OnNewProductControlPageDisposable(disposable);
                // Writes a trace entry when the activation scope is disposed, which marks the
                // page's deactivation in the log.
                Disposable
                    .Create(() => StructuredLogger.Trace("Disposing of product control page"))
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.FriendlyName, v => v.RobotName.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.SelectedPageIndex, v => v.TabScroller.SelectedPage)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.ButtonTabs, v => v.TabScroller.ItemsSource)
                    .DisposeWith(disposable);

                // This binding and the next one read the same flag with opposite results: true
                // shows the carousel and hides the offline view, and false does the reverse.
                this.OneWayBind(ViewModel, vm => vm.ShowOnlineView,
                                v => v.OfflineView.IsVisible, show => !show)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.ShowOnlineView, v => v.ProductControlCarousel.IsVisible)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.OfflineText, v => v.ErrorTitle.Text)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.CloseModalCommand, v => v.CloseModalButton)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.ManageDurableCommand, v => v.ManageDurableButton)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.RetryCommand, v => v.TryAgainButton)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.CarouselPages, v => v.ProductControlCarousel.ItemsSource)
                    .DisposeWith(disposable);

                // CurrentPage is a two-way binding, so swiping the carousel updates the view
                // model. Position below is one-way, so view-side position changes are not written
                // back.
                this.Bind(ViewModel, vm => vm.CurrentPage, v => v.ProductControlCarousel.CurrentItem)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.Position, v => v.ProductControlCarousel.Position)
                    .DisposeWith(disposable);

                // The spinner follows an observable instead of a view model property, and each
                // value it emits is pushed into LoadingSpinner.IsVisible.
                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
            });
        }

        /// <summary>
        /// App resume and sleep reuse the controller calls made on page appearing and disappearing,
        /// so a backgrounded app is handled like a hidden page.
        /// </summary>
        public void OnResumeApplicationAsync()
        {
            _productController.OnAppearing();
        }

        public void OnSleepApplicationAsync()
        {
            _productController.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            _analyticsService.TrackPageView(AnalyticsConstants.ProductControlPage.PageName);
            _productController.OnAppearing();

            // A message from either air care view selects the tab one past
            // AirMaintenancePagePosition. For example, position 2 selects tab index 3. These
            // subscriptions are removed again in OnDisappearing.
            MessagingCenter.Subscribe<ProductControlAirCareView>(this, "GoToAirCareMaintenance", (sender) => { ViewModel.SelectedPageIndex = ViewModel.AirMaintenancePagePosition + 1; });
            MessagingCenter.Subscribe<ProductControlAirCare280View>(this, "GoToAirCareMaintenance", (sender) => { ViewModel.SelectedPageIndex = ViewModel.AirMaintenancePagePosition + 1; });
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // The transition type is set before base handling, so the back navigation that follows
            // uses the slide-down transition.
            App.Navigator.CurrentTransitionType = TransitionType.CustomSlideDown;
            return base.OnBackButtonPressed();
        }

        protected override void OnDisappearing()
        {
            MessagingCenter.Unsubscribe<ProductControlAirCareView>(this, "GoToAirCareMaintenance");
            MessagingCenter.Unsubscribe<ProductControlAirCare280View>(this, "GoToAirCareMaintenance");
            _productController.OnDisappearing();
            base.OnDisappearing();
        }

        private void OnCurrentCarouselItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Items that are not an IProductControlPageType, including null, are ignored and
            // nothing is reported to the controller.
            if (e.CurrentItem is IProductControlPageType page)
            {
                _productController.UpdateCarouselIsSelectedPageStatus(page.GetPageType());
            }
        }
    }
}
