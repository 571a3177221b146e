/*
 * A Xamarin.Forms page for controlling a product. It binds its controls to a
 * ProductControlViewModel through ReactiveUI bindings that are created when the page activates and
 * released with the activation's disposables. Page lifecycle callbacks and app sleep and resume
 * events pass the page's appearing state to the view model. The Subscribed flag keeps OnAppearing
 * and OnSleepApplicationAsync from sending the same state twice. Each appearance also reselects
 * the current page and records an analytics page view.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.Models;
using Obroria.RobotCore;
using Obroria.StateManagement;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using StructuredLogging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductControlPage : ObroriaContentPage<ProductControlViewModel>, IAppStateAware, INavigationMonitor
    {
        private readonly IAnalyticsService _analyticsService;

        public ProductControlPage(
            ProductControlViewModel viewModel, 
            IAnalyticsService analyticsService)
        {
            InitializeComponent();
            // ViewModel is assigned before activation because the activation block reads ViewModel
            // directly to reach its observables.
            ViewModel = viewModel;
            _analyticsService = analyticsService;

            this.WhenActivated(disposable =>
            {
                // Writes a trace entry when the activation's disposables are disposed, which
                // happens when the page deactivates.
                Disposable.Create(() => StructuredLogger.Trace("Disposing of product control page")).DisposeWith(disposable);

                // Two-way bindings keep the name, the tab selection and the displayed content in
                // step with the view model in both directions.
                this.Bind(ViewModel, vm => vm.FriendlyName, v => v.RobotName.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.LastScreenShown, v => v.TabScroller.LastSelectedPage)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.SelectedPageIndex, v => v.TabScroller.SelectedPage)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.CurrentPage, v => v.CurrentProductControlPage.Content)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ButtonTabs, v => v.TabScroller.ItemsSource)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.CloseModalCommand, v => v.CloseModalButton)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ManageDurableCommand, v => v.ManageDurableButton)
                    .DisposeWith(disposable);
                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);
                ViewModel.IsScheduleAndHistoryDisabledObservable.BindTo(this, v => v.TabScroller.ButtonsDisabled)
                    .DisposeWith(disposable);
                ViewModel.LoadingSpinnerVisibleObservable.Subscribe().DisposeWith(disposable);
                ViewModel.IsScheduleAndHistoryDisabledObservable.Subscribe().DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Records whether appearing was last reported as true. OnAppearing and
        /// OnSleepApplicationAsync report only when this flag changes, while OnDisappearing and
        /// OnResumeApplicationAsync report every time.
        /// </summary>
        private bool Subscribed = false;

        protected override void OnDisappearing()
        {
            Subscribed = false;
            ViewModel.UpdateIsAppearingState(false);
            ViewModel.OnDisappearing();
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            if (!Subscribed)
            {
                Subscribed = true;
                ViewModel.UpdateIsAppearingState(true);
            }

            // Runs on every appearance, even when the appearing state was already reported.
            ViewModel.SetSelectedPage();
            _analyticsService.TrackPageView(AnalyticsConstants.ProductControlPage.PageName);
            
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Reports the page as not appearing before the base handling runs, and sets a
            // slide-down transition for the navigation that follows.
            ViewModel.UpdateIsAppearingState(false);
            App.Navigator.CurrentTransitionType = TransitionType.CustomSlideDown;
            return base.OnBackButtonPressed();
        }

        public void OnResumeApplicationAsync()
        {
            // Setting the flag here keeps a later OnAppearing from reporting true a second time.
            Subscribed = true;
            ViewModel.UpdateIsAppearingState(true);
        }

        public void OnSleepApplicationAsync()
        {
            if (Subscribed)
            {
                Subscribed = false;
                ViewModel.UpdateIsAppearingState(false);
            }
        }

        public void OnNavigationComplete()
        {
            ViewModel.OnNavigationComplete();
        }
    }
}
