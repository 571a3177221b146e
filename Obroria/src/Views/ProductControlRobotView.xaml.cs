/*
 * Builds a Xamarin.Forms robot control screen by connecting a ProductControlRobotViewModel's
 * properties, commands and observables to named XAML controls. It also repositions the stop button
 * and sizes the control button whenever the layout size changes. The constructor adds every
 * binding, command binding and subscription to the caller's CompositeDisposable, so disposing that
 * one object tears down the whole view. A trace message is logged as part of that teardown.
 * OnSizeAllocated writes RobotControlButtonHeight back into the view model, and the two-way
 * binding then pushes that value to the button's HeightRequest.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.RobotCore.Models;
using Obroria.Services;
using Obroria.ViewModels;
using ReactiveUI;
using StructuredLogging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductControlRobotView
    {        
        /// <summary>
        /// The caller owns the CompositeDisposable and must dispose it to release everything this
        /// constructor sets up.
        /// </summary>
        public ProductControlRobotView(ProductControlRobotViewModel viewModel, CompositeDisposable disposable)
        {
            // This runs first so the named XAML controls exist before any binding refers to them.
            InitializeComponent();

            // ViewModel must be assigned before the bindings, because the observable section below
            // dereferences it directly.
            ViewModel = viewModel;

            // This disposable only logs, so a trace entry marks the moment the shared collection
            // is disposed.
            Disposable
                .Create(() => 
                    StructuredLogger
                        .Trace("Disposing of product control robot view"))
               .DisposeWith(disposable);
            
            // View to view model bindings
            this.Bind(ViewModel, vm => vm.CurrentCleanPattern, v => v.CurrentCleanPattern.Text)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.CurrentFanSpeed, v => v.CurrentFanSpeed.Text)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.CurrentCleanPatternIcon, v => v.CurrentCleanPatternIcon.Source)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.CurrentFanSpeedIcon, v => v.CurrentFanSpeedIcon.Source)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.RobotStatus, v => v.RobotStatusLabel.Text)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.IsDockVisible, v => v.DockButtonContainer.IsVisible)
                .DisposeWith(disposable);

            // Binding methods for Spinwave status and icon depends on the model, so one way binding is in use here
            this.OneWayBind(ViewModel, vm => vm.RobotControlIcon, v => v.RobotControlButton.ImageSource)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.IsSpinwave, v => v.SpinwaveMode.IsVisible)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.SpinwaveModeText, v => v.SpinwaveModeText.Text)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.SpinwaveModeImage, v => v.SpinwaveModeImage.Source)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.IsRobotControlVisible, v => v.RobotControlButton.IsVisible)
                .DisposeWith(disposable);
            // This path goes through CurrentConnectedDevice, so the binding follows changes to
            // both that device and its OperationMode.
            this.Bind(ViewModel, vm => vm.CurrentConnectedDevice.OperationMode, v => v.ProgressCircle.CurrentOperationMode)
                .DisposeWith(disposable);
            // The pulse ring gets the same OperationMode as the progress circle, so both always
            // show the same mode.
            this.Bind(ViewModel, vm => vm.CurrentConnectedDevice.OperationMode, v => v.ProgressCirclePulses.CurrentOperationMode)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.AnimateStatusCircle, v => v.ProgressCirclePulses.Animate)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.DeviceError.BannerText, v => v.BannerErrorText.Text)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.AlertText, v => v.BannerAlertText.Text)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.NextCleanLabelText, v => v.NextScheduledClean.Text)
                .DisposeWith(disposable);
            // OnSizeAllocated sets this view model value on small screens, and this binding
            // carries it to the button.
            this.Bind(ViewModel, vm => vm.RobotControlButtonHeight, v => v.RobotControlButton.HeightRequest)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.RobotBatteryIcon, v => v.RobotBatteryIcon.Source)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.OfflineDescription, v => v.OfflineDescription.Text)
                .DisposeWith(disposable);
            this.Bind(ViewModel, vm => vm.OfflineTitle, v => v.OfflineTitle.Text)
                .DisposeWith(disposable);

            // Button bindings
            this.BindCommand(ViewModel, vm => vm.RobotStopCommand, v => v.StopButtonShadow).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.ErrorBannerCommand, v => v.ErrorBannerGesture).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.AlertBannerCommand, v => v.AlertBannerGesture).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.RobotSettingsCommand, v => v.RobotSettingsTappedGesture).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.RobotControlCommand, v => v.RobotControlButton).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.DismissAlertBannerCommand, v => v.CloseAlertButton).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.DockRobotCommand, v => v.DockRobotButton).DisposeWith(disposable);

            // Observables
            ViewModel.NextCleanOpacityObservable.Subscribe().DisposeWith(disposable);
            // This observable is also bound to ErrorBannerStackLayout below, and each call creates
            // its own subscription.
            ViewModel.ErrorBannerVisibleObservable.Subscribe().DisposeWith(disposable);
            ViewModel.DisabledViewVisibleObservable.BindTo(this, v => v.DisabledRobotControlContainer.IsVisible).DisposeWith(disposable);
            ViewModel.ErrorBannerVisibleObservable.BindTo(this, v => v.ErrorBannerStackLayout.IsVisible).DisposeWith(disposable);
            ViewModel.AlertBannerVisibleObservable.Subscribe().DisposeWith(disposable);
            ViewModel.AlertBannerVisibleObservable.BindTo(this, v => v.AlertBannerStackLayout.IsVisible).DisposeWith(disposable);
            ViewModel.NextCleanOpacityObservable.BindTo(this, v => v.NextScheduledClean.Opacity).DisposeWith(disposable);
            ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
            // The stop button and its shadow share one visibility stream, so they show and hide
            // together.
            ViewModel.StopButtonVisibleObservable.BindTo(this, v => v.StopButton.ShowButton).DisposeWith(disposable);
            ViewModel.StopButtonVisibleObservable.BindTo(this, v => v.StopButtonShadow.ShowButton).DisposeWith(disposable);
            // Connected and disconnected layouts each follow their own stream rather than one
            // value and its inverse.
            ViewModel.IsDeviceConnectedObservable.BindTo(this, v => v.DeviceConnectedStackLayout.IsVisible).DisposeWith(disposable);
            ViewModel.IsDeviceDisconnectedObservable.BindTo(this, v => v.DeviceDisconnectedStackLayout.IsVisible).DisposeWith(disposable);
            ViewModel.IsFilterStatusAlertDismissedObservable.Subscribe().DisposeWith(disposable);
            ViewModel.IsDirtBinStatusAlertDismissedObservable.Subscribe().DisposeWith(disposable);
            ViewModel.FirwareUpdateBannerVisibleObservable.BindTo(this, v => v.FirmwareUpdateStatus.IsVisible).DisposeWith(disposable);
        }

        /// <summary>
        /// This runs each time the view is given a size, so every position and size below is
        /// recomputed on every layout pass.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // The height checks below require a value above 0, so a page that is not yet laid out
            // is left unchanged.
            var adjustedPageHeight = Content.Height;
            // Both stop-button positions scale from a quarter of the status circle's height. For
            // example, a 400-unit circle gives 100, so the final position is 145 or 132.
            var spaceBetweenButtons = StatusCircleContainer.Height/4;

            // Android always takes the larger factor. Other platforms take it only when the main
            // page width is at most StopButton.AdaptiveMaxWidth.
            if (Device.RuntimePlatform == Device.Android ||
                Xamarin.Forms.Application.Current.MainPage.Width <= StopButton.AdaptiveMaxWidth)
            {
                // The button and its shadow get the same position so the shadow stays aligned
                // under the button.
                StopButton.FinalPosition = spaceBetweenButtons * 1.45;
                StopButtonShadow.FinalPosition = spaceBetweenButtons * 1.45;
            }
            else
            {
                StopButton.FinalPosition = spaceBetweenButtons * 1.32;
                StopButtonShadow.FinalPosition = spaceBetweenButtons * 1.32;
            }

            // On iOS, a page between 0 and 430 units tall shrinks the control button. For a
            // 400-unit page, the height is set to 35 and the button scales to 0.7 over 50 ms. At
            // 430 units or more, neither branch runs.
            if (Device.RuntimePlatform == Device.iOS && adjustedPageHeight > 0 && adjustedPageHeight < 430)
            {
                ViewModel.RobotControlButtonHeight = 35;
                RobotControlButton.ScaleTo(0.7, 50, Easing.CubicOut);
            }
            else if (Device.RuntimePlatform == Device.Android && adjustedPageHeight > 0 && adjustedPageHeight < 430)
            {
                // Android uses the same 430-unit threshold but sets the height to 40 instead of
                // 35.
                ViewModel.RobotControlButtonHeight = 40;
                RobotControlButton.ScaleTo(0.7, 50, Easing.CubicOut);
            }
        }
    }
}
