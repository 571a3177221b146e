/*
 * Connects an air purifier control screen to its view model through ReactiveUI bindings. The
 * constructor gets the view model and a product controller from the running App, registers this
 * view with the controller, and adds every binding and subscription to the controller's
 * CompositeDisposable. When the controller later passes in a new CompositeDisposable, the cached
 * view model is restored and everything is bound again, so the bindings are torn down when that
 * disposable is. Fan speed picks go to the view model, and a maintenance-tab signal is sent on
 * through MessagingCenter.
 */
using Obroria.Controls;
using Obroria.RobotCore.Models;
using Obroria.Ui;
using Obroria.Ui.ProductControlV2;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using StructuredLogging;
using static StructuredLogging.StructuredLog;
using ProductControlV2 = Obroria.Ui.ProductControlV2;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductControlAirCare280View : ObroriaContentView<ProductControlAirCare280ViewModel>, IProductControllerPage
    {
        /// <summary>
        /// Cached reference to the resolved view model, so ViewModel can be set back to this same
        /// instance on rebinding or carousel selection.
        /// </summary>
        private readonly ProductControlAirCare280ViewModel airCare280ViewModel;
        public ProductControlAirCare280View()
        {
            // Must run before BindData, because the bindings read named XAML elements such as
            // VocLevelText and FanspeedWidget.
            InitializeComponent();

            // The cast throws if Application.Current is not an App.
            var app = (App)Application.Current;
            ViewModel = app.GetRegisteredInstance<ProductControlAirCare280ViewModel>();
            airCare280ViewModel = ViewModel;
            var productController = app.GetRegisteredInstance<ProductControlV2.IProductController>();
            var disposable = productController.Disposable;
            productController.RegisterPage(this);
            this.BindData(disposable);
        }

        private void BindData(CompositeDisposable disposable)
        {

            // Logs a trace message when the composite is disposed, marking when this set of
            // bindings ends.
            Disposable.Create(() => StructuredLogger.Trace("Disposing of air care product control view")).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.VocLevelDescription, v => v.VocLevelText.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.VocLevelColor, v => v.VocLevelText.TextColor).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.PowerButtonShadowVisible, v => v.ButtonOnBackgroundBorder.IsVisible).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.PowerButtonImage, v => v.AirCarePowerButton.Source).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.NightModeImage, v => v.NightModeImage.Source).DisposeWith(disposable);
            // The third argument is a converter from the view model that turns the DimControls
            // flag into an opacity. The paired InputTransparent binding stops taps while the
            // controls are dimmed.
            this.OneWayBind(ViewModel, vm => vm.DimControls, v => v.DayNightContainer.Opacity, ViewModel.Opacity).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.DimControls, v => v.DayNightContainer.InputTransparent).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.DimControls, v => v.FanspeedWidget.Opacity, ViewModel.Opacity).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.DimControls, v => v.FanspeedWidget.InputTransparent).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.PowerToggleCommand, v => v.AirCarePowerButton).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.NightModeToggleCommand, v => v.DayNightContainerTappedGesture).DisposeWith(disposable);
            // HasError also drives DayNightContainer opacity and input, as DimControls does. Both
            // bindings write the same properties, so the value set last wins.
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.AirCarePowerButton.Opacity, ViewModel.Opacity).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.AirCarePowerButton.InputTransparent).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.DayNightContainer.Opacity, ViewModel.Opacity).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.DayNightContainer.InputTransparent).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.MqttDisconnectedTitle, v => v.OfflineTitle.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ShowNotConnectedToMqttMsg, v => v.OfflineViewContainer.IsVisible).DisposeWith(disposable);
            // The same flag drives both containers, inverted here, so the offline and online
            // containers are never visible together.
            this.OneWayBind(ViewModel, vm => vm.ShowNotConnectedToMqttMsg, v => v.OnlineViewContainer.IsVisible, (value) => !value).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.ErrorMessageContainer.IsVisible).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ErrorMessage, v => v.AirErrorLabel.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ErrorBackgroundColor, v => v.ErrorMessageContainer.BackgroundColor).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ErrorTappedCommand, v => v.ErrorContainerTap).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasWarning, v => v.WarningMessageContainer.IsVisible).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.WarningMessage, v => v.AirWarningLabel.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.WarningBackgroundColor, v => v.WarningMessageContainer.BackgroundColor).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.WarningTappedCommand, v => v.WarningContainerTap).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.DismissWarningBannerCommand, v => v.CloseWarningButton).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.DesiredFanMode, v => v.FanspeedWidget.FanMode).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.NumberOfFanModes, v => v.FanspeedWidget.NumberOfFanModes).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.BackgroundImage, v => v.BackgroundImage.Source).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ControlBarIcon, v => v.ControlBarIcon.Source).DisposeWith(disposable);

            // Wraps the widget's FanControlHandler event in an observable. Subscribing attaches
            // the handler, and disposing detaches it.
            var fanSpeedSelectedObservable = Observable.FromEventPattern<Controls.FanspeedDotsWidget.FanSpeedModeSelectedEventArgs>(
               handler => FanspeedWidget.FanControlHandler += handler,
               handler => FanspeedWidget.FanControlHandler -= handler);
            fanSpeedSelectedObservable.Subscribe(x =>
            {
                // Uses the cached field rather than the ViewModel property.
                airCare280ViewModel.UpdateFanMode(x.EventArgs.FanSpeed);
            }).DisposeWith(disposable); 

            // A Subscribe with no handler drops every value. These subscriptions only keep the
            // observables running until the disposable is disposed.
            ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
            ViewModel.IsCarbonFilterAlertDismissedObservable.Subscribe().DisposeWith(disposable);

            ViewModel.CurrentTelemetryObservable.Subscribe().DisposeWith(disposable);
            ViewModel.GetTelemetryRateObservable().Subscribe().DisposeWith(disposable);

            // Each emitted bool goes to NavigateToTab, which acts only on true.
            ViewModel.GoToMaintenanceTab.Subscribe(NavigateToTab).DisposeWith(disposable);
        }

        private void NavigateToTab(bool doNavigate)
        {

            if (doNavigate)
            {
                // Receivers must subscribe with this sender type and the same message string to
                // get the message.
                MessagingCenter.Send<ProductControlAirCare280View>(this, "GoToAirCareMaintenance");
            }

        }

        /// <summary>
        /// Called with a new disposable. It restores the cached view model and repeats every
        /// binding, because the earlier bindings belonged to the previous disposable.
        /// </summary>
        public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
        {
            ViewModel = airCare280ViewModel;
            BindData(disposable);
        }

        public void OnItemSelectStatusChangedInCarousel(bool isTabSelected)
        {
            // Reassigns ViewModel only when this tab becomes selected. Deselection leaves it
            // unchanged.
            if (airCare280ViewModel != null && isTabSelected)
            {
                ViewModel = this.airCare280ViewModel;
            }
        }

        /// <summary>
        /// Tells the product controller which kind of page this view is.
        /// </summary>
        public ProductControlV2.ProductControlPages GetProductControlPageType() => ProductControlV2.ProductControlPages.airControl280;
    }

}
