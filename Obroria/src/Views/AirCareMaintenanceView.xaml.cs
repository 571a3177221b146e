/*
 * A Xamarin.Forms view for a product's maintenance page. It takes its view model and two services
 * from the app's registry when it is built. On each activation it ties view model properties,
 * commands and observables to named controls, and it undoes all of these ties when it deactivates.
 * One loading observable drives both the spinner and the input transparency of five sections, so
 * those sections ignore taps while loading is shown. URL requests raised by the view model go to
 * the device browser through an event handler, which is detached on deactivation.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using Obroria.Ui;
using Obroria.Ui.ProductControlV2;
using Obroria.Internationalization;
using Obroria.Utils;
using Obroria.ViewModels;
using Xamarin.Forms.Internals;
using Obroria.Ui.Account;
using Obroria.Ui.Support;
using Obroria.RobotCore;
using StructuredLogging;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    public partial class AirCareMaintenanceView : ObroriaContentView<AirCareMaintenanceViewModel>
    {
        /// <summary>
        /// Set once in the constructor; the string provider is used later by the reorder status
        /// converter inside the activation block.
        /// </summary>
        private readonly IStringProvider stringProvider;
        private readonly IXamarinFormsDevice xamarinFormsDevice;
        public AirCareMaintenanceView()
        {
            InitializeComponent();

            // The cast throws if the running application is not an App, so this view can only be
            // built inside that application.
            var application = (App)Xamarin.Forms.Application.Current;
            // The view model is assigned before WhenActivated is registered, because every binding
            // and subscription below reads ViewModel.
            ViewModel = application.GetRegisteredInstance<AirCareMaintenanceViewModel>();
            stringProvider = application.GetRegisteredInstance<IStringProvider>();
            xamarinFormsDevice = application.GetRegisteredInstance<IXamarinFormsDevice>();
            
            // Every binding below ends with this activation, so a view that leaves the screen (the
            // carousel shows another tab, or the product page goes) lets go of its view model, and
            // the next activation binds again.
            this.WhenActivated(d =>
            {
                // An alias of d: both fill the same disposable container, and the handler removal
                // near the end uses d directly.
                var disposable = d;
                // Logs when this view deactivates, which is when these bindings end.
                Disposable.Create(() => StructuredLogger.Trace("Disposing of product control maintenance view"))
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.MaintenanceImage, v => v.MaintenanceImage.Source)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ConsumableUsageList, v => v.ConsumablesContainer.ItemsSource)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsDrsEnabled, v => v.DashReplenishmentLayout.IsVisible)
                    .DisposeWith(disposable);
                // The converter negates the flag, so this setup layout shows only while the user
                // is not registered. The binding two below shows the manage layout only while
                // registered, so exactly one of the two is visible inside the layout gated by
                // IsDrsEnabled.
                this.OneWayBind(ViewModel, vm => vm.IsRegisteredForDashReplenishment,
                        v => v.SetUpDashReplenishmentLayout.IsVisible, registered => !registered)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsRegisteredForDashReplenishment,
                        v => v.ManageDashReplenishmentLayout.IsVisible)
                    .DisposeWith(disposable);
                // Picks a string key by the flag, for example true gives
                // "maintenance_auto_reorder_on", and the provider turns that key into the shown
                // text.
                this.OneWayBind(ViewModel, vm => vm.IsDashReplenishmentActive,
                        v => v.DashReplenishmentStatus.Text, isDashReplenishment => stringProvider.GetString(isDashReplenishment ? "maintenance_auto_reorder_on" : "maintenance_auto_reorder_off"))
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.SetUpDashReplenishmentCommand, v => v.SetUpDashReplenishmentButton)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ManageDashReplenishmentCommand,
                        v => v.ManageDashReplenishmentRecognizer)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsAutoReplenishmentEnrollmentVisible,
                        v => v.ReplenishmentEnrollCollapsable.IsVisible)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.AutoReplenishmentManagementOpacity,
                        v => v.AutoReplenishmentManageButton.Opacity)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsReplenishmentEnabled, v => v.ReplenishmentContainer.IsVisible)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.AutoReplenishmentLearnMorePopOutCommand,
                        v => v.ReplenishmentEnrollCollapsable.AutoReplenishmentLinkTapRecognizer)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.AutoReplenishmentManagePopOutCommand,
                        v => v.ARManageTapGestureRecognizer)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.Videos, v => v.VideosScroll.ItemsSource)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.UserGuides, v => v.UserGuidesList.ItemsSource)
                    .DisposeWith(disposable);
                // The command is set as a plain property on the scroll's SelectedCommand, not
                // through BindCommand, so the scroll control decides when to run it.
                this.OneWayBind(ViewModel, vm => vm.OpenVideoPlayerCommand, v => v.VideosScroll.SelectedCommand)
                    .DisposeWith(disposable);
                
                // ObserveOn moves each value to the main thread before it is written to IsVisible,
                // since Xamarin.Forms controls are changed on the UI thread.
                ViewModel.VideosObservable
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .BindTo(this, v => v.SupportVideosContentContainer.IsVisible)
                    .DisposeWith(disposable);
                ViewModel.UserGuideObservable
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .BindTo(this, v => v.UserGuidesContentContainer.IsVisible)
                    .DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);

                // The spinner flag is reused for InputTransparent: while it is true, this section
                // and the four bound below it pass no touches to their children.
                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.AirCareMaintenanceIdentifier.InputTransparent)
                    .DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.ConsumablesContainer.InputTransparent)
                    .DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.DashReplenishmentLayout.InputTransparent)
                    .DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.SupportVideosContentContainer.InputTransparent)
                    .DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.UserGuidesContentContainer.InputTransparent)
                    .DisposeWith(disposable);

                // These subscriptions have no handlers; they only keep each observable subscribed
                // while the view is active. Videos and the spinner flag already have BindTo
                // subscriptions above, so each gets one more subscription here.
                ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
                ViewModel.ConsumableUsageObservable.Subscribe().DisposeWith(disposable);
                ViewModel.ProductContentObservable.Subscribe().DisposeWith(disposable);
                ViewModel.VideosObservable.Subscribe().DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(disposable);
                // The handler is added on every activation, and the matching removal on
                // deactivation keeps it from being attached twice when the view comes back.
                ViewModel.NavigateToUrl += OnNavigateToUrl;
                Disposable.Create(() => { ViewModel.NavigateToUrl -= OnNavigateToUrl; }).DisposeWith(d);
            });
        }

        /// <summary>
        /// Receives each URL the view model raises through NavigateToUrl and hands it to the device
        /// service to open in a browser.
        /// </summary>
        public void OnNavigateToUrl(string url)
        {
            xamarinFormsDevice.LaunchBrowser(url);
        }
    }
}
