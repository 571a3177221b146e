/*
 * The view ties a mapping-robot view model to the screen: map widget layers, robot image, status
 * and battery, command buttons, and two animated banners. The constructor gets the view model and
 * product controller from the app, registers the page with the controller, and binds using the
 * controller's CompositeDisposable, so every binding, subscription and the view model itself end
 * when that disposable is disposed. When a new disposable arrives through
 * OnNewProductControlPageDisposable, the stored view model is reattached and all bindings are
 * rebuilt against it. Combined can-execute and running streams drive fades, slides and the switch
 * between robot image and map. On appearing the map update interval starts; on disappearing during
 * a cleaning session the page blocks until a full map data request completes.
 */
using System;
using System.Threading.Tasks;
using System.Reactive.Linq;
using Xamarin.Forms;
using ReactiveUI;
using System.Reactive.Disposables;
using Obroria.Ui;
using Obroria.Ui.Alerts;
using Obroria.RobotCore.Models;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Mqtt.Translators;
using StructuredLogging;
using Obroria.Utils;
using Obroria.Utils.BindingConverter;
using System.Reactive.Concurrency;
using Obroria.Controls;
using Obroria.Ui.Mapping;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    public partial class ProductControlMappingRobotView : ObroriaContentView<ProductControlMappingRobotViewModel>, ILifecycleProductControllerPage, IProductControllerPage
    {
        /// <summary>
        /// Keeps the resolved view model so it can be reassigned to ViewModel when the tab is
        /// reselected or rebound; the lifecycle methods null-check it before use.
        /// </summary>
        private ProductControlMappingRobotViewModel ProductControlMappingRobotViewModel;

        /// <summary>
        /// Milliseconds for a banner to stretch open or collapse; it is longer than the 200 ms
        /// label fade that runs alongside it.
        /// </summary>
        private const uint MESSAGE_BANNER_STRETCH_DURATION = 600;
        /// <summary>
        /// Milliseconds shared by button opacity fades, option button slides and the map/robot
        /// image swap.
        /// </summary>
        private const uint OPTIONS_UPDATE_ANIMATION_DURATION = 300;

        public ProductControlMappingRobotView()
        {
            InitializeComponent();

            // The cast assumes Application.Current is an App; any other type throws
            // InvalidCastException here.
            var app = (App) Application.Current;

            ViewModel = app.GetRegisteredInstance<ProductControlMappingRobotViewModel>();
            ProductControlMappingRobotViewModel = ViewModel;

            var controller = app.GetRegisteredInstance<IProductController>();
            // Bindings use the controller's disposable rather than one owned by this view, so
            // their lifetime follows the controller's.
            var disposable = controller.Disposable;
            controller.RegisterPage(this);

            BindData(disposable);
        }

        private void BindData(CompositeDisposable disposable)
        {
            // Logs and disposes the view model when the composite is disposed.
            Disposable.Create(() => { StructuredLogger.Trace("Disposing of map view model"); ViewModel.Dispose(); }).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.RobotImageSrc, v => v.RobotImage.Source).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.OfflineDescription, v => v.OfflineDescription.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.OfflineTitle, v => v.OfflineTitle.Text).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.MapUpdateData, v => v.MapWidget.MapUpdateData).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.DockLocationData, v => v.MapWidget.DockLocationData).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.RobotLocationData, v => v.MapWidget.RobotLocationData).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.CleaningPathData, v => v.MapWidget.CleaningPathData).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.AreaListData, v => v.MapWidget.AreaListData).DisposeWith(disposable);

            // HasMap drives the two visibilities in opposite directions, so only one of robot
            // image and map widget shows; AnimateMap also writes these same properties.
            this.OneWayBind(ViewModel, vm => vm.HasMap, v => v.RobotImage.IsVisible, hasMap => !hasMap).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HasMap, v => v.MapWidget.IsVisible).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.IsRobotChiming, v => v.MapWidget.IsRobotChiming).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.RobotBatteryIcon, v => v.RobotBatteryIcon.Source).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.RobotStatus, v => v.RobotStatusLabel.Text).DisposeWith(disposable);
            // The view model exposes the icon as a file name string, turned into an ImageSource
            // here.
            this.OneWayBind(ViewModel, vm => vm.RobotControlIcon, v => v.RobotControlButton.Source, (imageSourceString) => ImageSource.FromFile(imageSourceString)).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.HelpButtonVisible, v => v.HelpButton.IsVisible);

            this.BindCommand(ViewModel, vm => vm.HelpCommand, v => v.HelpButton).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.EditCommand, v => v.EditButton).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.LocateRobotCommand, v => v.LocateRobotGestureRecognizer).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.RobotControlCommand, v => v.RobotControlGestureRecognizer).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.RobotDockCommand, v => v.RobotDockGestureRecognizer).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.CleaningOptionsCommand, v => v.CleaningOptionsGestureRecognizer).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.TargetedCleanCommand, v => v.TargetedCleanGestureRecognizer).DisposeWith(disposable);
            this.BindCommand(ViewModel, vm => vm.DismissBannerCommand, v => v.CloseAlertButton).DisposeWith(disposable);

            this.OneWayBind(ViewModel, vm => vm.WetModeIconVisible, v => v.WetModeIcon.IsVisible).DisposeWith(disposable);
            this.OneWayBind(ViewModel, vm => vm.WetDryModeDisplay, v => v.WetDryModeDisplay.Text).DisposeWith(disposable);

            this.BindCommand(ViewModel, vm => vm.ErrorAlertTappedCommand, v => v.ErrorAlertBannerGestureRecognizer).DisposeWith(disposable);

            // These subscriptions have no handler; they exist only for whatever work the streams
            // do themselves, and they stop with the disposable.
            ViewModel.MapObservable.Subscribe().DisposeWith(disposable);
            ViewModel.MapControlResponseObservable.Subscribe().DisposeWith(disposable);
            ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
            ViewModel.MessageBannerVisibleObservable.Subscribe().DisposeWith(disposable);

            // CombineLatest emits once all three streams have a value and again on any change.
            // Example: targeted clean true, controls false, not running gives the targeted clean
            // button full opacity, the other three 0.35, and shows the option buttons if hidden.
            // The returned Task is not awaited by Subscribe, so each emission starts its
            // animations independently.
            ViewModel.TargetedCleanButtonCanExecuteObservable.CombineLatest(
                ViewModel.ControlButtonsCanExecuteObservable, 
                ViewModel.WhenAnyValue(x => x.IsRobotRunning),
                async (targetedCleanButtonCanExecute, controlButtonsCanExecute, isCleaning) =>
                {
                    // WhenAny completes as soon as the first animation finishes; the rest keep
                    // running.
                    await Task.WhenAny(
                        ToggleDisableState(targetedCleanButtonCanExecute, TargetedCleanButton),
                        ToggleDisableState(controlButtonsCanExecute, CleaningOptionsButton),
                        ToggleDisableState(controlButtonsCanExecute, RobotControlButton),
                        ToggleDisableState(controlButtonsCanExecute, DockButton),
                        AnimateButtons(isCleaning, targetedCleanButtonCanExecute, controlButtonsCanExecute));
                }).Subscribe().DisposeWith(disposable);

            // The edit button has its own can-execute stream, so it fades separately from the
            // other controls.
            ViewModel.EditButtonCanExecuteObservable.Subscribe(async x => await ToggleDisableState(x, EditButton)).DisposeWith(disposable);

            ViewModel.GetMappingRateObservable().Subscribe().DisposeWith(disposable);

            //Handle message banner logic
            ViewModel.WhenAnyValue(v => v.MessageBanner).Subscribe(async v => await AnimateBanner(v, MessageBanner, MessageBannerText)).DisposeWith(disposable);
            // Only the error banner passes a dismiss button, so only it gets the close button and
            // the wider right margin.
            ViewModel.WhenAnyValue(v => v.ErrorAlertBanner).Subscribe(async v => await AnimateBanner(v, ErrorAlertBanner, ErrorAlertBannerText, CloseAlertButton)).DisposeWith(disposable);

            //Disable UI on device connection 
            ViewModel.IsDeviceConnectedObservable.BindTo(this, v => v.DeviceConnectedGrid.IsVisible).DisposeWith(disposable);
            // The same connection stream drives both layouts, the second inverted, so exactly one
            // of connected grid and disconnected layout is visible.
            ViewModel.IsDeviceConnectedObservable.BindTo(this, v => v.DeviceDisconnectedStackLayout.IsVisible, null, new BoolInversionConverter()).DisposeWith(disposable);

            ViewModel.DisposeWith(disposable);
        }

        public ProductControlPages GetProductControlPageType()
        {
            // Identifies this page to the controller as the mapping robot page.
            return ProductControlPages.mappingRobot;
        }

        public void OnItemSelectStatusChangedInCarousel(Boolean isTabSelected)
        {
            // Only reattaches on selection; deselecting leaves the current view model in place.
            if (isTabSelected && ProductControlMappingRobotViewModel != null)
            {
                this.ViewModel = ProductControlMappingRobotViewModel;
            }
        }

        public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
        {
            // Rebinding against the new disposable; bindings made before remain owned by the
            // earlier disposable.
            this.ViewModel = ProductControlMappingRobotViewModel;
            BindData(disposable);
        }

        private async Task AnimateBanner(MessageBannerData bannerData, StackLayout banner, Label bannerLabel, Button dismissButton = null)
        {
            // A transparent or zero-alpha background marks a collapsed banner, so a hide request
            // on an already collapsed banner does nothing here.
            if (!bannerData.IsVisible && banner.BackgroundColor != Color.Transparent && banner.BackgroundColor.A > 0)
            {
                //Collapse the banner
                bannerLabel.FadeTo(0, 200, Easing.SinInOut);
                // The label fade above is not awaited; only the height collapse to 0 is waited on,
                // keeping position and width.
                await banner.LayoutTo(new Rectangle(banner.Bounds.X, banner.Bounds.Y, banner.Bounds.Width, 0), MESSAGE_BANNER_STRETCH_DURATION, Easing.CubicIn);

                if(dismissButton != null)
                {
                    dismissButton.IsVisible = false;
                }

                // After collapse, the label, padding and background are cleared, and the
                // transparent color marks the banner as collapsed for the next call.
                bannerLabel.IsVisible = false;
                banner.Padding = new Thickness(0, 0);
                banner.BackgroundColor = Color.Transparent;
            }
            else if (bannerData.IsVisible && banner.BackgroundColor != bannerData.BannerColor)
            {
                banner.Padding = new Thickness(0, 10);
                banner.BackgroundColor = bannerData.BannerColor;

                if (dismissButton != null)
                {
                    // The close button is hidden for Error banners and shown for every other type;
                    // the 25-unit right margin is kept either way.
                    dismissButton.IsVisible = !(bannerData.MessageBannerDataType == MessageBannerDataType.Error);
                    bannerLabel.Margin = new Thickness(10, 0, 25, 0);
                }
                else
                {
                    bannerLabel.Margin = new Thickness(10, 0);
                }

                bannerLabel.IsVisible = true;
                // WhenAny returns when the 200 ms fade ends, while the 600 ms stretch to height 40
                // is still running, so the text below changes mid-animation.
                await Task.WhenAny(
                    bannerLabel.FadeTo(1, 200, Easing.SinInOut), 
                    banner.LayoutTo(new Rectangle(banner.Bounds.X, banner.Bounds.Y, banner.Bounds.Width, 40), MESSAGE_BANNER_STRETCH_DURATION, Easing.CubicIn));
            }

            // Text is set in every case, including when neither branch ran, such as a new message
            // with an unchanged color.
            bannerLabel.Text = bannerData.BannerMessage;
        }

        private async Task ToggleDisableState(Boolean isEnabled, View view)
        {
            // Disabled views only drop to 35% opacity; this method does not change IsEnabled.
            var fadeOpacity = isEnabled ? 1 : 0.35;
            await view.FadeTo(
               fadeOpacity,
                   OPTIONS_UPDATE_ANIMATION_DURATION);
        }

        //Toggle between map and robot image
        private async Task AnimateMap(Boolean hasMap)
        {
            // Showing the map: the robot image fades out while sliding down 27 units, and only
            // then are the visibilities swapped.
            if (hasMap && RobotImage.IsVisible)
            {
                await Task.WhenAll(
                    RobotImage.FadeTo(0, OPTIONS_UPDATE_ANIMATION_DURATION),
                    RobotImage.TranslateTo(0, 27, OPTIONS_UPDATE_ANIMATION_DURATION));
                MapWidget.IsVisible = true;
                RobotImage.IsVisible = false;
            }
            else if (!hasMap && !RobotImage.IsVisible)
            {
                // Hiding the map swaps visibilities first, so the image is visible while it fades
                // in and slides back to 0.
                MapWidget.IsVisible = false;
                RobotImage.IsVisible = true;
                await Task.WhenAll(
                    RobotImage.FadeTo(1, OPTIONS_UPDATE_ANIMATION_DURATION),
                    RobotImage.TranslateTo(0, 0, OPTIONS_UPDATE_ANIMATION_DURATION));
            }
        }

        //Animate cleaning options, spot clean, and map or robot image
        private async Task AnimateButtons(Boolean isCleaning, Boolean targetedCleanButtonCanExecute, Boolean controlButtonsCanExecute)
        {
            // While running, the option buttons fade out as cleaning options moves right and
            // targeted clean moves left by half their widths, e.g. 40 units for an 80-wide button;
            // AnimateMap gets isCleaning as hasMap, so the map shows during cleaning.
            if (isCleaning && CleaningOptionsButton.IsVisible)
            {
                await Task.WhenAll(
                CleaningOptionsButton.FadeTo(0, OPTIONS_UPDATE_ANIMATION_DURATION),
                CleaningOptionsButton.TranslateTo(CleaningOptionsButton.TranslationX + (CleaningOptionsButton.Width / 2),
                    CleaningOptionsButton.TranslationY, OPTIONS_UPDATE_ANIMATION_DURATION),
                TargetedCleanButton.FadeTo(0, OPTIONS_UPDATE_ANIMATION_DURATION),
                TargetedCleanButton.TranslateTo(TargetedCleanButton.TranslationX - (TargetedCleanButton.Width / 2),
                    TargetedCleanButton.TranslationY, OPTIONS_UPDATE_ANIMATION_DURATION),
                AnimateMap(isCleaning));

                CleaningOptionsButton.IsVisible = false;
                TargetedCleanButton.IsVisible = false;
            }
            else if (!CleaningOptionsButton.IsVisible && !isCleaning)
            {
                // Buttons must be visible before fading in, or the animation would not show.
                CleaningOptionsButton.IsVisible = true;
                TargetedCleanButton.IsVisible = true;

                // Restores opacity matching can-execute, the same 1 or 0.35 ToggleDisableState
                // uses, so a reappearing disabled button does not show as enabled.
                var cleaningOptionsOpacity = controlButtonsCanExecute ? 1 : .35;
                var targetedCleanOpacity = targetedCleanButtonCanExecute ? 1 : .35;

                await Task.WhenAll(
                CleaningOptionsButton.FadeTo(cleaningOptionsOpacity, OPTIONS_UPDATE_ANIMATION_DURATION),
                CleaningOptionsButton.TranslateTo(CleaningOptionsButton.TranslationX - (CleaningOptionsButton.Width / 2),
                    CleaningOptionsButton.TranslationY, OPTIONS_UPDATE_ANIMATION_DURATION),
                TargetedCleanButton.FadeTo(targetedCleanOpacity, OPTIONS_UPDATE_ANIMATION_DURATION),
                TargetedCleanButton.TranslateTo(TargetedCleanButton.TranslationX + (TargetedCleanButton.Width / 2),
                    TargetedCleanButton.TranslationY, OPTIONS_UPDATE_ANIMATION_DURATION));
            }
            else if(isCleaning && RobotImage.IsVisible)
            {
                //Handle edge case where the user navigates while is go back is playing and odom arrives that sets the robot
                //to the dock pack state without updating the bindings above
                await AnimateMap(isCleaning);
            }
        }

        public void OnAppearing() 
        {
            if(ProductControlMappingRobotViewModel != null)
            {
                // The update interval is started on every appearance; during a cleaning session
                // the page is also reset.
                ProductControlMappingRobotViewModel.StartMajorMapUpdateInterval();

                if(ProductControlMappingRobotViewModel.IsInCleaningSession)
                {
                    ProductControlMappingRobotViewModel.ResetPage();
                }
            }
        }

        public void OnDisappearing()
        {
            if(ProductControlMappingRobotViewModel != null && ProductControlMappingRobotViewModel.IsInCleaningSession)
            {
                // Task.Run followed by Wait blocks the caller until the request for map, path,
                // robot, area and dock data finishes; starting it on the thread pool keeps its
                // continuations off the caller's synchronization context, and any failure surfaces
                // as an AggregateException.
                Task.Run(async () => await ProductControlMappingRobotViewModel.RequestMappingData(new MapDataCommand[] {
                    MapDataCommand.SendMap, MapDataCommand.SendPath,
                    MapDataCommand.SendRobotCoord, MapDataCommand.SendArea,
                    MapDataCommand.SendDockCoord }, false)).Wait();
            }
        }
    }
}
