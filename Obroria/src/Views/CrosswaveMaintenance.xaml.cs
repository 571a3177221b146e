/*
 * Shows a page whose controls mirror a maintenance view model: support videos, user guides, a
 * maintenance wheel with percentage, icon, image and text, a consumables list, and the Dash
 * Replenishment setup and manage sections. The constructor stores the view model, and all
 * bindings, command hookups and subscriptions are made inside WhenActivated. They are disposed
 * when the page deactivates and built again on the next activation. The page lifecycle overrides
 * set ShouldAnimate, which flows through one of those subscriptions to start or stop the wheel
 * animation.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    public partial class CrosswaveMaintenance : ReactiveObroriaContentPage<CrosswaveMaintenanceViewModel>
    {
        /// <summary>
        /// The view model is injected and assigned here, so it is already set when the activation
        /// block reads ViewModel and binds to it.
        /// </summary>
        public CrosswaveMaintenance(CrosswaveMaintenanceViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;

            // Every binding is added to disposable, so none of them outlive an activation or stack
            // up when the page is shown again.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, vm => vm.SupportVideos, v => v.VideosScroll.ItemsSource)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.UserGuides, v => v.UserGuidesList.ItemsSource)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ContainerHowToIsVisible, v => v.ContainerHowTo.IsVisible)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ContainerUserGuideIsVisible, v => v.ContainerUserGuides.IsVisible)
                    .DisposeWith(disposable);

                // ObserveOn moves each ShouldAnimate change onto the main scheduler before Animate
                // is set, so the wheel is updated on the UI thread whichever thread changes the
                // flag.
                ViewModel.WhenAnyValue(vm => vm.ShouldAnimate)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .BindTo(this, v => v.MaintenanceWheel.Animate)
                    .DisposeWith(disposable);

                // Bind is two-way, so a change made by the control is also written back to the
                // view model property, unlike the OneWayBind calls.
                this.Bind(ViewModel, vm => vm.Percentage, v => v.MaintenanceWheel.Percentage)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TypeIcon, v => v.TypeIcon.Source)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.PercentageText, v => v.PercentageLabel.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.PercentageColor, v => v.PercentageLabel.TextColor)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TypeLabelText, v => v.TypeLabel.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TypeDescText, v => v.TypeDesc.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.DRSOrderEstimatedDeliveryDate, v => v.DRSOrderEstimatedDate.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TypeImage, v => v.TypeImage.Source)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ConsumableListHeaderText, v => v.AvailableConsumablesLabel.Text)
                    .DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.IsConsumableListHeaderTextVisible, v => v.AvailableConsumables.IsVisible)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.IsExpectedDeliveryDateVisible,
                    v => v.ContainerDashReplenishment.IsVisible)
                    .DisposeWith(disposable);
                // The conversion inverts the flag: when registered, the setup container is hidden
                // and the manage button below is shown; when not registered, the reverse.
                this.OneWayBind(ViewModel, vm => vm.IsRegisteredForDashReplenishment,
                    v => v.SetupDashReplenishmentItemsContainer.IsVisible, show => !show)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsRegisteredForDashReplenishment,
                    v => v.ManageDashReplenishmentItemsButton.IsVisible)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.SetupDashReplenishmentItemsCommand,
                        v => v.SetupDashReplenishmentItemsButton)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ManageDashReplenishmentItemsCommand,
                        v => v.ManageDashReplenishmentItemsButtonTapGesture)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.InfoCommand,
                        v => v.InformationGestureRecognizer)
                    .DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.ResetCommand,
                        v => v.ResetGesture)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.OpenVideoPlayerCommand, v => v.VideosScroll.SelectedCommand)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ConsumableProductEcommerceList,
                        v => v.ConsumablesList.ItemsSource)
                    .DisposeWith(disposable);

                // Spinner visibility comes straight from the observable's values rather than from
                // a view model property.
                ViewModel.LoadingSpinnerObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                // These subscriptions pass no handlers, so they only keep the observables running
                // for their side effects while the page is active.
                ViewModel.CurrentDeviceObservable.Subscribe().DisposeWith(disposable);
                ViewModel.LoadingSpinnerObservable.Subscribe().DisposeWith(disposable);
                ViewModel.ConsumablesUsageListObservable.Subscribe().DisposeWith(disposable);

                // DistinctUntilChanged sets the margin only when the flag actually changes. For
                // true the margin becomes left 20, top 10, right 20, bottom 20; for false it is 20
                // on every side.
                this.WhenAnyValue(v => v.ViewModel.IsExpectedDeliveryDateVisible).DistinctUntilChanged()
                    .Do(isExpectedDeliveryDateVisible =>
                    {
                        if (isExpectedDeliveryDateVisible)
                        {
                            ManageDashReplenishmentItemsButton.Margin = new Xamarin.Forms.Thickness(20, 10, 20, 20);
                        }
                        else
                        {
                            ManageDashReplenishmentItemsButton.Margin = new Xamarin.Forms.Thickness(20);
                        }
                    })
                    .Subscribe()
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// Stops the wheel animation while the page is not visible; OnAppearing turns it back on.
        /// </summary>
        protected override void OnDisappearing()
        {
            ViewModel.ShouldAnimate = false;
            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            ViewModel.ShouldAnimate = true;
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Stops the animation before the base class handles back navigation, and returns the
            // base result unchanged.
            ViewModel.ShouldAnimate = false;
            return base.OnBackButtonPressed();
        }
    }
}
