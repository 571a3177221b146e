/*
 * Connects a product maintenance screen to its view model by binding visibility flags, images,
 * item lists and commands to named XAML elements. Every binding and subscription is added to a
 * CompositeDisposable supplied by the caller, so this view is torn down when that disposable is
 * disposed. The view model's NavigateToUrl event is forwarded to the device browser. Several view
 * model observables are subscribed here only so that their pipelines run while the view is alive.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.RobotCore.Models;
using Obroria.Status;
using Obroria.VeldeNex;
using Obroria.Ui.Modals;
using Obroria.Ui.ProductControlV2.Replenishment;
using Obroria.Utils;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Ui;
using Obroria.Ui.Support;
using Obroria.ViewModels;
using StructuredLogging;
using static StructuredLogging.StructuredLog;
using SLogProductFamily = StructuredLogging.StructuredLog.SLogProductFamily;
using SLogSubComponent = StructuredLogging.StructuredLog.SLogSubComponent;
using SLogCode = StructuredLogging.StructuredLog.SLogCode;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductControlMaintenanceView :ObroriaContentView<ProductControlMaintenanceViewModel>
    {
        /// <summary>
        /// Created with two-way mode so that XAML bindings targeting this property can also write
        /// the value back to their source.
        /// </summary>
        public static readonly BindableProperty ViewAppearingProperty = BindableProperty.Create(nameof(ViewAppearing), typeof(bool?), typeof(ProductControlMaintenanceView), default(bool), BindingMode.TwoWay);
        private readonly IXamarinFormsDevice _xamarinFormsDevice;

        public bool ViewAppearing
        {
            get => (bool)GetValue(ViewAppearingProperty);
            set => SetValue(ViewAppearingProperty, value);
        }

        public ProductControlMaintenanceView(
            ProductControlMaintenanceViewModel viewModel, 
            IModalPresenter modalPresenter,
            IStringProvider stringProvider,
            IFeatureStatusService featureStatusService,
            IAppStore appStore,
            CompositeDisposable disposable,
            IXamarinFormsDevice xamarinFormsDevice)
        {
             // Must run first, because it creates the named elements such as
             // SupportVideosContentContainer that the bindings below reach through the view.
             InitializeComponent();
            ViewModel = viewModel;
            _xamarinFormsDevice = xamarinFormsDevice;

             // Writes a trace entry when the caller disposes the shared disposable, which marks
             // the point where every binding registered below is released.
             Disposable.Create(() => StructuredLogger.Trace("Disposing of product control maintenance view")).DisposeWith(disposable);
            
             // Bind is two-way, so a visibility change made on the view side is written back to
             // the view model as well as the reverse.
             this.Bind(ViewModel,
                 vm => vm.SupportVideosAreVisible,
                 v => v.SupportVideosContentContainer.IsVisible)
                 .DisposeWith(disposable);

            this.Bind(ViewModel,
                vm => vm.UserGuidesAreVisible,
                v => v.UserGuidesContentContainer.IsVisible).DisposeWith(disposable);
            
            // Keeps the view model's ViewAppearing in step with this bindable property in both
            // directions, so whatever sets the property on the view updates the view model.
            this.Bind(ViewModel,
                    vm => vm.ViewAppearing,
                    v => v.ViewAppearing).DisposeWith(disposable);
            
            this.Bind(ViewModel,
                    vm => vm.RobotBatteryIcon,
                    v => v.RobotBatteryIcon.Source)
                .DisposeWith(disposable);
            
            this.Bind(ViewModel,
                    vm => vm.RobotMaintenanceImage,
                    v => v.RobotMaintenanceImage.Source)
                .DisposeWith(disposable);
            
            // OneWayBind only pushes view model values into the view; changes on the element are
            // not written back.
            this.OneWayBind(ViewModel,
                    vm => vm.IsRobotFilterStatusVisible,
                    v => v.RobotFilterStatusContainer.IsVisible)
                .DisposeWith(disposable);
            
            this.WhenActivated(cleanup =>
            {

            });

            this.OneWayBind(ViewModel,
                    vm => vm.IsAutoReplenishmentEnrollmentVisible,
                    v => v.ReplenishmentEnrollCollapsable.IsVisible)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel,
                    vm => vm.AutoReplenishmentManagementOpacity,
                    v => v.AutoReplenishmentManageButton.Opacity)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel,
                    vm => vm.IsReplenishmentEnabled,
                    v => v.ReplenishmentContainer.IsVisible)
                .DisposeWith(disposable);
            
            this.OneWayBind(ViewModel,
                    vm => vm.ConsumableUsageList,
                    v => v.ConsumablesContainer.ItemsSource)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel,
                    vm => vm.Videos,
                    v => v.VideosScroll.ItemsSource)
                .DisposeWith(disposable);
            
            this.OneWayBind(ViewModel,
                    vm => vm.UserGuides,
                    v => v.UserGuidesList.ItemsSource)
                .DisposeWith(disposable);
            
            // The command is assigned as a plain property value rather than through BindCommand,
            // so the scroll control decides when to invoke it on selection.
            this.OneWayBind(ViewModel,
                    vm => vm.OpenVideoPlayerCommand,
                    v => v.VideosScroll.SelectedCommand)
                .DisposeWith(disposable);
            
            // BindCommand attaches the command to the gesture recognizer, so a tap executes it and
            // its CanExecute state governs whether the tap does anything.
            this.BindCommand(ViewModel,
                    vm => vm.ResetFilterLifeCommand,
                    v => v.ResetProgressGesture)
                .DisposeWith(disposable);
            
            this.BindCommand(ViewModel,
                    vm => vm.ShowFilterInfoModalCommand,
                    v => v.InfoIcon)
                .DisposeWith(disposable);

            this.BindCommand(ViewModel,
                    vm => vm.AutoReplenishmentLearnMorePopOutCommand,
                    v => v.ReplenishmentEnrollCollapsable.AutoReplenishmentLinkTapRecognizer)
                .DisposeWith(disposable);

            this.BindCommand(ViewModel,
                    vm => vm.AutoReplenishmentManagePopOutCommand,
                    v => v.ARManageTapGestureRecognizer)
                .DisposeWith(disposable);
           


            // A plain event handler is not tracked by the disposable, so the matching removal is
            // registered next; without it, the view model would keep a reference to this view
            // after disposal.
            ViewModel.NavigateToUrl += OnNavigateToUrl;
            
            Disposable.Create(() =>
            {
                ViewModel.NavigateToUrl -= OnNavigateToUrl;
            }).DisposeWith(disposable);
            

            // Observing ThrownExceptions stops a failure of the reset command from reaching
            // ReactiveUI's default exception handler. Instead, a "DidRefreshData" message is sent
            // with this view as the sender.
            ViewModel.ResetFilterLifeCommand.ThrownExceptions.Subscribe(ex => { MessagingCenter.Send(this, "DidRefreshData"); }).DisposeWith(disposable);
            // Subscribe with no handler only starts these observables so their side effects run;
            // their values are ignored, and disposing ends them.
            viewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
            viewModel.ConsumableObservable.Subscribe().DisposeWith(disposable);
            viewModel.ProductDetailsObservable.Subscribe().DisposeWith(disposable);
            
        }

           /// <summary>
           /// Called for each NavigateToUrl raised by the view model, and passes the address
           /// unchanged to the injected device wrapper to open it in a browser.
           /// </summary>
           public void OnNavigateToUrl(string url)
            {
                _xamarinFormsDevice.LaunchBrowser(url);
            }
            
        }
        
       
    }
