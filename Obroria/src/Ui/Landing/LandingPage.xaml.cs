/*
 * Wires a LandingViewModel's commands and observables to the page's controls, but only once both
 * ReactiveUI activation and the navigation-complete callback have happened, in either order.
 * WhenActivated either runs Activator at once or stores the activation's CompositeDisposable, and
 * OnNavigationComplete sets the flag and runs Activator with any stored disposable. Activator
 * initializes the view model, ties every binding and subscription to that disposable so they end
 * on deactivation, and then requests a content refresh. OnAppearing and OnDisappearing attach and
 * detach the URL and item-selection handlers and record page views.
 */
using Obroria.Ui.LandingUx;
using Obroria.Ui.NavigationConfig;
using Obroria.RobotCore;
using Obroria.Utils;
using Obroria;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using Microsoft.Extensions.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace Obroria.Ui.Landing
{
    public partial class LandingPage : ObroriaContentPage<LandingViewModel>, INavigationMonitor
    {
        private readonly IAnalyticsService _analyticsService;
        /// <summary>
        /// Holds the activation's disposable when activation comes before navigation completes, so
        /// OnNavigationComplete can run Activator with it later.
        /// </summary>
        private System.Reactive.Disposables.CompositeDisposable _whenActivatedDisposable;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;

        public LandingPage(LandingViewModel viewModel, IAnalyticsService analyticsService, IXamarinFormsDevice xamarinFormsDevice)
        { 
            InitializeComponent();

            ViewModel = viewModel;
            _analyticsService = analyticsService;
            _xamarinFormsDevice = xamarinFormsDevice;

            // This will return a CompositeDisposable that have been configured 
            //  to dispose the subscriptions when the view is deactivated
            this.WhenActivated(disposable =>
            {
                // Activation after navigation completion binds now; activation before it is
                // deferred until OnNavigationComplete.
                if(_navigationComplete)
                {
                    Activator(disposable);
                }
                else
                {
                    _whenActivatedDisposable = disposable;
                }                
            });
        }

        private void Activator(System.Reactive.Disposables.CompositeDisposable disposable)
        {
            // Initialize runs first, before the bindings below subscribe to the view model's
            // observables.
            ViewModel.Initialize();

            this.BindCommand(ViewModel, vm => vm.RetryCommand, v => v.LandingPageOfflineViewContainer.tryAgainTapRecognizer)
                        .DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ContactUsCommand, v => v.LandingPageOfflineViewContainer.contactUsTapRecognizer)
                        .DisposeWith(disposable);
            // "Refreshing" names the RefreshView event, so a pull-to-refresh gesture executes
            // UserRefreshedCommand.
            this.BindCommand(ViewModel, vm => vm.UserRefreshedCommand, v => v.RefreshViewMainContent, "Refreshing").DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.NotificationCenterCommand, v => v.NotificationCenterButton, "Clicked").DisposeWith(disposable);
            // Both the no-devices container's add-product recognizer and the page's own recognizer
            // execute the same pairing command.
            this.BindCommand(ViewModel, vm => vm.GetStartedPairingCommand, v => v.NoDevicesContainer.AddProductTapRecognizer)
                        .DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.GetStartedPairingCommand, v => v.LandingPageAddProductTapRecognizer)
                        .DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ShopPopOutCommand, v => v.NoDevicesContainer.ShopLinkTapRecognizer)
                        .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.NotificationImage, v => v.NotificationCenterButton.IconImageSource)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.DurableCardList, v => v.LandingPageProducts.ItemsSource).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ShowNoDevicesShopLink, v => v.NoDevicesContainer.ShopLinkContainerIsVisible).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.ShowNoDevicesContainer, v => v.NoDevicesContainer.IsVisible).DisposeWith(disposable);

            // The same flag drives two containers, and the selector inverts it: true shows the
            // no-devices view and hides the device list, false does the reverse.
            this.OneWayBind(ViewModel, vm => vm.ShowNoDevicesContainer, v => v.DeviceListContainer.IsVisible, show => !show).DisposeWith(disposable);

            // Unlike the other bindings this is two-way, so changes to the button's IsEnabled also
            // flow back to IsNotificationButtonEnabled.
            this.Bind(ViewModel, vm => vm.IsNotificationButtonEnabled, v => v.NotificationCenterButton.IsEnabled).DisposeWith(disposable);

            ViewModel.IsMainContentVisibleObservable.BindTo(this, v => v.RefreshViewMainContent.IsVisible).DisposeWith(disposable);
            // The refresh indicator stays on while UserRefreshedCommand is executing and clears
            // when it finishes.
            ViewModel.UserRefreshedCommand.IsExecuting.BindTo(this, v => v.RefreshViewMainContent.IsRefreshing).DisposeWith(disposable);

            // Inverted because if the user sees the main content, the offline view should not be visible
            ViewModel.IsMainContentVisibleObservable
                .BindTo(this, v => v.LandingPageOfflineViewContainer.IsVisible, null, new Utils.BindingConverter.BoolInversionConverter())
                .DisposeWith(disposable);

            ViewModel.IsLoadingObservable.BindTo(this, v => v.LandingPageSpinner.IsVisible).DisposeWith(disposable);

            // Connected-device updates are moved to the main thread scheduler before
            // HandleConnectedDevices receives them.
            ViewModel.ConnectedDevicesObservable
                .ObserveOn(ReactiveUI.RxApp.MainThreadScheduler)
                .Subscribe(ViewModel.HandleConnectedDevices)
                .DisposeWith(disposable);
            // These empty Subscribe calls only keep the observables subscribed for the
            // activation's lifetime, so whatever work they carry runs, and they are disposed with
            // the rest on deactivation.
            ViewModel.IsLoadingObservable.ObserveOn(ReactiveUI.RxApp.MainThreadScheduler).Subscribe().DisposeWith(disposable);
            ViewModel.IsMainContentVisibleObservable.Subscribe().DisposeWith(disposable);
            ViewModel.HasNewNotificationsObservable.Subscribe().DisposeWith(disposable);
            ViewModel.NetworkConnectionChangeObservable.Subscribe().DisposeWith(disposable);
            ViewModel.DisplayUserExperiencePopupObservable.Subscribe().DisposeWith(disposable);
            ViewModel.ShowNoDevicesViewObservable.Subscribe().DisposeWith(disposable);

            ViewModel.ProductDetailsObservable.ObserveOn(ReactiveUI.RxApp.MainThreadScheduler).Subscribe().DisposeWith(disposable);

            // The refresh is requested last, after all bindings are in place, so its results reach
            // the controls.
            ViewModel.RefreshContent();
        }

        protected override void OnAppearing()
        {
            // Handlers attached here are detached in OnDisappearing, keeping one subscription per
            // appearance.
            ViewModel.NavigateToUrl += OnNavigateToUrl;
            LandingPageProducts.ItemSelected += ViewModel.LaunchProductControl;
            // The page view is tracked and the hamburger menu enabled only when this page is the
            // current page of the navigator's current navigation page.
            if (App.Navigator.CurrentNavigationPage != null && App.Navigator.CurrentNavigationPage.CurrentPage == this)
            {
                _analyticsService.TrackPageView(AnalyticsConstants.LandingPage.PageName);
                App.Navigator.EnableHamburgerMenu();
            }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            ViewModel.NavigateToUrl -= OnNavigateToUrl;
            LandingPageProducts.ItemSelected -= ViewModel.LaunchProductControl;
            // Close tracking runs when there is no navigation page yet, or when this page is its
            // current page.
            if (App.Navigator.CurrentNavigationPage == null || App.Navigator.CurrentNavigationPage.CurrentPage != null && App.Navigator.CurrentNavigationPage.CurrentPage == this)
            {
                _analyticsService.TrackPageView(AnalyticsConstants.LandingPage.CloseLandingPage);
            }
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // This conditional check is necassary in case where the user taps hardware back button while no modal has been loaded yet.
            // The 'NavigationPage and CurrentPage' will be null at initial Load time.
            if (App.Navigator.CurrentNavigationPage == null || App.Navigator.CurrentNavigationPage.CurrentPage != null &&
                App.Navigator.CurrentNavigationPage.CurrentPage == this)
            {
                return base.OnBackButtonPressed();
            }

            // Returning false reports the press as not handled by this page when another page is
            // current.
            return false;
        }

        private bool _navigationComplete = false;

        /// <summary>
        /// Called through INavigationMonitor; if activation already happened, the bindings are set
        /// up now with the stored disposable.
        /// </summary>
        public void OnNavigationComplete()
        {
            _navigationComplete = true;
            if(_whenActivatedDisposable != null)
            {
                Activator(_whenActivatedDisposable);
            }
        }

        private void OnNavigateToUrl(string url)
        {
            // Opens the URL raised by the view model's NavigateToUrl event through the injected
            // device wrapper.
            _xamarinFormsDevice.LaunchBrowser(url);
        }
    }
}
