/*
 * Hosts the pairing carousel and keeps it in step with its view model. Each time the page
 * activates, it binds screens, position, progress, back-button visibility and spinner visibility
 * to the view model, and pipes position changes into UpdatePosition. The hardware back button and
 * the navigation control's back button both go to GoBack. Disappearing and app sleep report the
 * page as not showing; app resume reports it as showing.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.RobotCore.Abstractions;
using Obroria.RobotCore.Wizard;
using Obroria.Utils;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Provisioning
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PairingCarouselPage : ObroriaContentPage<PairingCarouselPageViewModel>, IAppStateAware
    {
        private readonly IAnalyticsService _analyticsService;

        public PairingCarouselPage(PairingCarouselPageViewModel viewModel, IAnalyticsService analyticsService)
        {
            InitializeComponent();

            _analyticsService = analyticsService;
            ViewModel = viewModel;

            // Everything set up here is disposed when the page deactivates, so bindings and
            // subscriptions never outlive one activation.
            this.WhenActivated((disposable) =>
            {
                // The empty Subscribe is what makes the pipeline run; without it UpdatePosition
                // would never be called.
                ViewModel.PositionObservable
                    .Compact()
                    .Select(ViewModel.UpdatePosition)
                    .Subscribe()
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.Screens, v => v.PairingCarouselView.ItemsSource)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.ViewHasBackButton, v => v.NavigationControl.HasBackButton)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.Progress, v => v.CarouselProgressBar.AnimatedProgress)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.Position, v => v.PairingCarouselView.Position)
                    .DisposeWith(disposable);

                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible)
                    .DisposeWith(disposable);
            });

            CarouselProgressBar.GradientArray = new System.Collections.Generic.List<Color>
            {
                ObroriaColor.ProgressBarGradientStart,
                ObroriaColor.PaleSkyBlue
            };
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.GoBack();
            // Returning true marks the hardware back press as handled, so the platform does not
            // pop the page and GoBack decides where to go.
            return true; //override android back by the device
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Attached on appearing and detached on disappearing, so a page shown twice never runs
            // GoBack twice per tap.
            NavigationControl.OnBackButtonClicked += NavigationControl_OnBackButtonClicked;
            _analyticsService.TrackPageView(AnalyticsConstants.Pairing.CarouselPageName);
        }

        protected override async void OnDisappearing()
        {
            base.OnDisappearing();
            NavigationControl.OnBackButtonClicked -= NavigationControl_OnBackButtonClicked;
            // As async void, the platform does not wait for this state update to finish.
            await ViewModel.UpdateAppearingState(false);
        }

        private void NavigationControl_OnBackButtonClicked(object sender, EventArgs e)
        {
            ViewModel.GoBack();
        }

        /// <summary>
        /// Resume and sleep calls arrive through IAppStateAware while the page may still be on
        /// screen.
        /// </summary>
        public async void OnResumeApplicationAsync()
        {
            await ViewModel.UpdateAppearingState(true);
        }

        public async void OnSleepApplicationAsync()
        {
            await ViewModel.UpdateAppearingState(false);
        }
    }
}
