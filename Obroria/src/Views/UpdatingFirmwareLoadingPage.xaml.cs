/*
 * Shows firmware update progress by binding the view model's text, image, animation, visibility
 * flags and commands to the page's named controls while the page is active, and by feeding the
 * progress observable into the progress label. Page and app lifecycle callbacks set the view
 * model's video status, which the binding passes to the animation view: playing on appearing and
 * resume, paused on app sleep, stopped on disappearing. The back button cancels pairing for one
 * model type when a modal is open.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.Internationalization;
using Obroria.RobotCore;
using Obroria.RobotCore.Content.Models;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using ReactiveUI.XamForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Obroria.Controls.AnimationView;

namespace Obroria.Views
{
    public partial class UpdatingFirmwareLoadingPage : ObroriaContentPage<UpdatingFirmwareLoadingViewModel>,
        IAppStateAware
    {
        private readonly IAnalyticsService _analyticsService;

        public UpdatingFirmwareLoadingPage(
            UpdatingFirmwareLoadingViewModel viewModel,
            IAnalyticsService analyticsService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;

            ViewModel = viewModel;

            // All bindings exist only while the page is activated and are disposed together on
            // deactivation.
            this.WhenActivated(disposable =>
            {
                this.Bind(ViewModel, vm => vm.UpdateFirmwareTitle, v => v.UpdatingFirmwareTitle.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.UpdateFirmwareDesc, v => v.UpdatingFirmwareDesc.Text)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.UpdateFirmwareImage, v => v.UpdateFirmwareImage.Source)
                    .DisposeWith(disposable);

                // SuccessScreenIsVisible drives both the image and the Next button, so they always
                // show and hide together.
                this.Bind(ViewModel, vm => vm.SuccessScreenIsVisible, v => v.UpdateFirmwareImage.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.SuccessScreenIsVisible, v => v.NextButton.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.AnimationFileName, v => v.UpdatingFirmwareVideo.Source)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.VideoIsVisible, v => v.UpdatingFirmwareVideo.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ProgressIsVisible, v => v.FirmwareUpdateProgress.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.CurrentVideoStatus, v => v.UpdatingFirmwareVideo.CurrentVideoStatus)
                    .DisposeWith(disposable);

                // ProgressIsVisible also drives the warning message, so it appears exactly when
                // the progress label does.
                this.Bind(ViewModel, vm => vm.ProgressIsVisible, v => v.FirmwareUpdateWarnMsg.IsVisible)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.NextCommand, v => v.NextButton)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShouldShowClose, v => v.CloseModalButton.IsVisible)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel, vm => vm.CloseModalCommand, v => v.CloseModalButton)
                    .DisposeWith(disposable);

                // One-way binding: each value the observable emits replaces the progress label
                // text.
                ViewModel.FirmwareProgressObservable.BindTo(this, v => v.FirmwareUpdateProgress.Text)
                    .DisposeWith(disposable);
            });
        }

        /// <summary>
        /// In Xamarin.Forms, returning true consumes the back press and returning false lets the
        /// default back action run.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Only a SmartClean1 update shown with a modal open cancels pairing and lets back
            // proceed; every other case blocks back.
            if (Navigation.ModalStack.Count > 0 && ViewModel != null &&
                ViewModel.ModelType == ModelType.SmartClean1)
            {
                ViewModel.CancelFirmwarePairing();
                return false;
            }

            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _analyticsService.TrackPageView(AnalyticsConstants.Firmware.UpdatingFirmwarePage);
            // Playback state reaches the animation view through the two-way CurrentVideoStatus
            // binding.
            ViewModel.CurrentVideoStatus = VideoStatus.Playing;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel.CurrentVideoStatus = VideoStatus.Stopped;

            // Sleep mode is re-enabled when leaving the page.
            ViewModel.PreventDeviceFromSleep.EnableSleepMode();
        }

        public void OnResumeApplicationAsync()
        {
            ViewModel.CurrentVideoStatus = VideoStatus.Playing;
        }

        public void OnSleepApplicationAsync()
        {
            // Paused rather than stopped, so resuming sets Playing again.
            ViewModel.CurrentVideoStatus = VideoStatus.Paused;
        }
    }
}
