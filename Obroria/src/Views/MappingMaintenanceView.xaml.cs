/*
 * Code-behind that takes its view model and a device helper from the app's registrations, then on
 * each activation ties view-model data to named XAML controls: the maintenance image, the
 * consumables list, the replenishment controls, the videos and the user guides. One
 * loading-spinner stream both shows the spinner and makes four content areas ignore touch while it
 * is true. Several view-model streams are also subscribed with no handler. URL requests raised by
 * the view model go to the device's browser launcher, and every binding, subscription and event
 * hookup ends with the activation.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Things;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using StructuredLogging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.Ui.ProductControlV2.Replenishment;
using Obroria.Utils;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MappingMaintenanceView : ObroriaContentView<MappingMaintenanceViewModel>
    {
        /// <summary>
        /// Resolved once in the constructor and used only by OnNavigateToUrl.
        /// </summary>
        private readonly IXamarinFormsDevice xamarinFormsDevice;

        public MappingMaintenanceView()
        {
            InitializeComponent();

            var app = ((App)Application.Current);

            // ViewModel must be set before activation, because the activation block dereferences
            // it directly for its observables and its event; a null here would throw there.
            ViewModel = app.GetRegisteredInstance<MappingMaintenanceViewModel>();

            // Resolved as the concrete XamarinFormsDevice type and stored through the
            // interface-typed field.
            xamarinFormsDevice = app.GetRegisteredInstance<XamarinFormsDevice>();

            this.WhenActivated(d =>
            {
                // Bindings below end with this activation, so a view that leaves the screen (the
                // carousel shows another tab, or the product page goes) lets go of its view model,
                // and the next activation binds again.
                var wireUpEventsDisposible = d;

                // Logs when this view deactivates.
                Disposable.Create(() => StructuredLogger.Trace("Disposing of product control maintenance view",
                    StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown, StructuredLog.SLogCode.Unknown)).DisposeWith(wireUpEventsDisposible);

                //bind control
                this.OneWayBind(ViewModel, vm => vm.MaintenanceImage, v => v.MaintenanceImage.Source).DisposeWith(wireUpEventsDisposible);
                this.OneWayBind(ViewModel, vm => vm.ConsumableUsageList, v => v.ConsumablesContainer.ItemsSource).DisposeWith(wireUpEventsDisposible);
                this.OneWayBind(ViewModel, vm => vm.IsAutoReplenishmentEnrollmentVisible, v => v.ReplenishmentEnrollCollapsable.IsVisible).DisposeWith(wireUpEventsDisposible);
                this.OneWayBind(ViewModel, vm => vm.AutoReplenishmentManagementOpacity, v => v.AutoReplenishmentManageButton.Opacity).DisposeWith(wireUpEventsDisposible);
                this.OneWayBind(ViewModel, vm => vm.IsReplenishmentEnabled, v => v.ReplenishmentContainer.IsVisible).DisposeWith(wireUpEventsDisposible);

                // The targets are tap gesture recognizers, so a tap on the link or the manage area
                // runs the command.
                this.BindCommand(ViewModel, vm => vm.AutoReplenishmentLearnMorePopOutCommand, v => v.ReplenishmentEnrollCollapsable.AutoReplenishmentLinkTapRecognizer)
                    .DisposeWith(wireUpEventsDisposible);
                this.BindCommand(ViewModel, vm => vm.AutoReplenishmentManagePopOutCommand, v => v.ARManageTapGestureRecognizer)
                    .DisposeWith(wireUpEventsDisposible);

                this.OneWayBind(ViewModel, vm => vm.Videos, v => v.VideosScroll.ItemsSource).DisposeWith(wireUpEventsDisposible);
                this.OneWayBind(ViewModel, vm => vm.UserGuides, v => v.UserGuidesList.ItemsSource).DisposeWith(wireUpEventsDisposible);
                // The command is handed to VideosScroll as a plain property through OneWayBind,
                // not through BindCommand, so when it runs is left to that control.
                this.OneWayBind(ViewModel, vm => vm.OpenVideoPlayerCommand, v => v.VideosScroll.SelectedCommand)
                    .DisposeWith(wireUpEventsDisposible);

                // Each value from VideosObservable sets the section's IsVisible, and ObserveOn
                // moves that onto the main-thread scheduler before the control is touched.
                this.ViewModel.VideosObservable
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .BindTo(this, v => v.SupportVideosContentContainer.IsVisible)
                    .DisposeWith(wireUpEventsDisposible);

                this.ViewModel.UserGuideObservable
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .BindTo(this, v => v.UserGuidesContentContainer.IsVisible)
                    .DisposeWith(wireUpEventsDisposible);

                // Unlike the videos and guides streams, this spinner stream is bound with no
                // ObserveOn here.
                this.ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(wireUpEventsDisposible);

                // The same spinner value is also written to InputTransparent on this area and the
                // three below, so while loading, taps on the identifier, consumables, videos and
                // guides are ignored.
                this.ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.MappingMaintenanceIdentifier.InputTransparent)
                    .DisposeWith(wireUpEventsDisposible);

                this.ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.ConsumablesContainer.InputTransparent)
                    .DisposeWith(wireUpEventsDisposible);

                this.ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.SupportVideosContentContainer.InputTransparent)
                    .DisposeWith(wireUpEventsDisposible);

                this.ViewModel.LoadingSpinnerIsVisibleObservable
                    .BindTo(this, v => v.UserGuidesContentContainer.InputTransparent)
                    .DisposeWith(wireUpEventsDisposible);

                //subscribe to stream events
                // ReSharper disable once UnusedVariable
                var wildCardObserver = ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(wireUpEventsDisposible);
                // Subscribe with no handler starts a stream without using its values. Reusing the
                // variable is harmless because each result is already registered for disposal.
                // Videos and spinner streams gain a further subscription on top of their bindings
                // above.
                wildCardObserver = ViewModel.ConsumableUsageObservable.Subscribe().DisposeWith(wireUpEventsDisposible);
                wildCardObserver = ViewModel.ProductContentObservable.Subscribe().DisposeWith(wireUpEventsDisposible);
                wildCardObserver = ViewModel.VideosObservable.Subscribe().DisposeWith(wireUpEventsDisposible);
                wildCardObserver = ViewModel.LoadingSpinnerIsVisibleObservable.Subscribe().DisposeWith(wireUpEventsDisposible);

                // Added on every activation and removed by the disposable below on deactivation,
                // so handlers do not stack up across activations.
                ViewModel.NavigateToUrl += OnNavigateToUrl;
                Disposable.Create(() => { ViewModel.NavigateToUrl -= OnNavigateToUrl; }).DisposeWith(d);
            });
        }

        public void OnNavigateToUrl(string url)
        {
            // The URL from the view model's event is passed on unchanged, with no checking here.
            xamarinFormsDevice.LaunchBrowser(url);
        }
    }
}
