/*
 * Provides the air care control view: the constructor resolves its view model and the product
 * controller from the running App, registers itself with the controller, and binds using the
 * controller's CompositeDisposable. BindData ties every binding, command and observable
 * subscription to that one composite, so disposing it tears down all of them and the view model
 * too. When handed a new composite, the view restores its stored view model and binds again. A
 * request to open maintenance leaves the view as a MessagingCenter message rather than direct
 * navigation.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.XamForms;
using StructuredLogging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obroria.RobotCore.Models;
using Obroria.Ui;
using Obroria.ViewModels;
using Obroria.Ui.ProductControlV2;
using System.Reactive;

namespace Obroria.Views
{
    public partial class ProductControlAirCareView : ObroriaContentView<ProductControlAirCareViewModel>, IProductControllerPage
    {
        /// <summary>
        /// Holds the instance resolved in the constructor so later rebinds and tab selection put
        /// the same view model back into ViewModel.
        /// </summary>
        private readonly ProductControlAirCareViewModel air320ViewModel;

        public ProductControlAirCareView()
        {
            InitializeComponent();

            var app = (App)Application.Current;
            ViewModel = app.GetRegisteredInstance<ProductControlAirCareViewModel>();
            air320ViewModel = ViewModel;

            // The controller's Disposable is read before registering the page, and that composite
            // owns everything BindData creates.
            var productControl = app.GetRegisteredInstance<IProductController>();
            var disposable = productControl.Disposable;
            productControl.RegisterPage(this);

            BindData(disposable);
        }

        public void BindData(CompositeDisposable disposable)
        {
            // Added first so that disposing the composite logs a trace entry along with releasing
            // the bindings.
            Disposable.Create(() =>
                              StructuredLogger.Trace("Disposing of air care product control view")
                             ).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.AirQualityDescription, v => v.AirQualityText.Text)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.AirQualityValue, v => v.AirQualityValueText.Text)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.AirQualityValueColor, v => v.AirQualityValueText.TextColor)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.PowerButtonShadowVisible, v => v.ButtonOnBackgroundBorder.IsVisible)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.PowerButtonImage, v => v.AirCarePowerButton.Source)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.CurrentFanSpeed, v => v.CurrentFanModeText.Text)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.NightModeOnOffImage, v => v.NightModeOnOffImage.Source)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.NightModeButtonColor, v => v.DayNightContainer.BackgroundColor)
                .DisposeWith(disposable);

            // ShowControls drives both the day/night and fan speed containers, so they always
            // appear or hide together.
            this.OneWayBind(ViewModel, vm => vm.ShowControls, v => v.DayNightContainer.IsVisible)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.ShowControls, v => v.FanSpeedContainer.IsVisible)
                .DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.PowerToggleCommand, v => v.AirCarePowerButton)
                .DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.NightModeToggleCommand, v => v.DayNightContainerTappedGesture)
                .DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.FanSpeedCommand, v => v.FanSpeedContainerTappedGesture)
                .DisposeWith(disposable);

            // ViewModel.Opacity is passed as the converter from HasError to opacity, so the
            // button's look follows the error state.
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.AirCarePowerButton.Opacity, ViewModel.Opacity)
                .DisposeWith(disposable);
            // HasError is bound directly, so while it is true taps pass through the power button
            // and the paired containers below.
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.AirCarePowerButton.InputTransparent)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.FanSpeedContainer.Opacity, ViewModel.Opacity)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.FanSpeedContainer.InputTransparent)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.DayNightContainer.Opacity, ViewModel.Opacity)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.DayNightContainer.InputTransparent)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.MqttDisconnectedTitle, v => v.OfflineTitle.Text)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.ShowNotConnectedToMqttMsg, v => v.OfflineViewContainer.IsVisible)
                .DisposeWith(disposable);
            // The negated value keeps the offline and online containers in opposite visibility
            // states.
            this.OneWayBind(ViewModel, vm => vm.ShowNotConnectedToMqttMsg, v => v.OnlineViewContainer.IsVisible, value => !value)
                .DisposeWith(disposable);

            // Custom error message
            this.OneWayBind(ViewModel, vm => vm.HasError, v => v.ErrorMessageContainer.IsVisible)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.ErrorMessage, v => v.AirErrorLabel.Text)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.ErrorBackgroundColor, v => v.ErrorMessageContainer.BackgroundColor)
                .DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.ErrorTappedCommand, v => v.ErrorContainerTap)
                .DisposeWith(disposable);
            
            // Custom warning message
            this.OneWayBind(ViewModel, vm => vm.HasWarning, v => v.WarningMessageContainer.IsVisible)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.WarningMessage, v => v.AirWarningLabel.Text)
                .DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.WarningBackgroundColor, v => v.WarningMessageContainer.BackgroundColor)
                .DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.WarningTappedCommand, v => v.WarningContainerTap)
                .DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.DismissWarningBannerCommand, v => v.CloseWarningButton)
                .DisposeWith(disposable);

            // These subscriptions pass no handler; they only keep the observables active until the
            // composite is disposed.
            ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
            ViewModel.CurrentPmObservable.Subscribe().DisposeWith(disposable);
            ViewModel.GetTelemetryRateObservable().Subscribe().DisposeWith(disposable);
            ViewModel.IsCarbonFilterAlertDismissedObservable.Subscribe().DisposeWith(disposable);
            // Each value from GoToMaintenanceTab goes to NavigateToTab, which acts only on true.
            ViewModel.GoToMaintenanceTab.Subscribe(NavigateToTab).DisposeWith(disposable);
            // The view model is disposed together with the bindings when the composite is
            // disposed.
            ViewModel.DisposeWith(disposable);
        }

        public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
        {
            // ViewModel is set again before binding because BindData reads it directly, for
            // example ViewModel.Opacity and the observable properties.
            ViewModel = air320ViewModel;
            BindData(disposable);
        }

        /// <summary>
        /// Puts the stored view model back into ViewModel only when this tab becomes selected;
        /// deselection leaves it unchanged.
        /// </summary>
        public void OnItemSelectStatusChangedInCarousel(bool isTabSelected)
        {
            if (air320ViewModel != null && isTabSelected)
            {
                ViewModel = air320ViewModel;
            }
        }

        /// <summary>
        /// Tells the product controller which kind of page this is.
        /// </summary>
        public ProductControlPages GetProductControlPageType()
        {
            return ProductControlPages.airControl;
        }

        private void NavigateToTab(bool doNavigate)
        {
            if (doNavigate)
            {
                // The view itself is the sender; any subscriber to this message name on this type
                // performs the navigation.
                MessagingCenter.Send(this,"GoToAirCareMaintenance");
            }
        }
    }
}
