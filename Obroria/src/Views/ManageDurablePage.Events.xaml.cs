/*
 * Attaches and detaches the page's handlers for the name-edit buttons and the volume slider as the
 * page appears or disappears and the app resumes or sleeps, with the Subscribed flag recording
 * whether they are attached. The slider handlers hand work to the view model: each value change
 * refreshes the volume image, and finishing a drag pushes the volume setting. Three helpers map an
 * enabled flag to one of two colors.
 */
using System;
namespace Obroria.Views
{
    using Obroria.Converters;
    using Obroria.RobotCore;
    using Obroria.RobotEntities;
    using Obroria.Ui;
    using Obroria.ViewModels;
    using Obroria.RobotEntities.AnalyticEvents;
    using ReactiveUI;
    using System.Reactive.Concurrency;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class ManageDurablePage : ObroriaContentPage<ManageDurableViewModel>, IAppStateAware
    {
        private readonly IAnalyticsService _analyticsService;

        private void EditDurableButtonEventHandler(object sender, EventArgs e)
        {
            // Focusing the entry starts the name edit; the cancel handler ends it by unfocusing
            // the same entry.
            EditDurableNameEntry.Focus();
        }

        private void CancelButtonEventHandler(object sender, EventArgs e)
        {
            EditDurableNameEntry.Unfocus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Cleared so the next OnAppearing attaches the handlers again; removing a handler that
            // is not attached leaves a C# event unchanged.
            Subscribed = false;

            this.EditDurableNameButton.Clicked -= EditDurableButtonEventHandler;
            this.CancelNameEditButton.Clicked -= CancelButtonEventHandler;
            RobotVoiceSettingsSlider.DragCompleted -= OnVolumeSliderChangeComplete;
            RobotVoiceSettingsSlider.ValueChanged -= OnVolumeChanged;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Without this check, appearing twice with no disappearance between would attach each
            // handler twice and run it twice per event.
            if (!Subscribed)
            {
                Subscribed = true;

                this.CancelNameEditButton.Clicked += CancelButtonEventHandler;
                this.EditDurableNameButton.Clicked += EditDurableButtonEventHandler;
                this.RobotVoiceSettingsSlider.DragCompleted += OnVolumeSliderChangeComplete;
                this.RobotVoiceSettingsSlider.ValueChanged += OnVolumeChanged;
            }

            NavigationPage.SetHasBackButton(this, true);
            _analyticsService.TrackPageView(AnalyticsConstants.ManageDurablePage.PageName);
        }

        public void OnResumeApplicationAsync()
        {
            // Marks the handlers attached and attaches all four, the counterpart of
            // OnSleepApplicationAsync.
            Subscribed = true;

            this.EditDurableNameButton.Clicked += EditDurableButtonEventHandler;
            this.CancelNameEditButton.Clicked += CancelButtonEventHandler;
            RobotVoiceSettingsSlider.DragCompleted += OnVolumeSliderChangeComplete;
            RobotVoiceSettingsSlider.ValueChanged += OnVolumeChanged;
        }

        public void OnSleepApplicationAsync()
        {
            // Detaches only while attached, so a sleep after OnDisappearing leaves the flag false
            // and changes nothing.
            if (Subscribed)
            {
                Subscribed = false;

                this.EditDurableNameButton.Clicked -= EditDurableButtonEventHandler;
                this.CancelNameEditButton.Clicked -= CancelButtonEventHandler;
                RobotVoiceSettingsSlider.DragCompleted -= OnVolumeSliderChangeComplete;
                RobotVoiceSettingsSlider.ValueChanged -= OnVolumeChanged;
            }
        }

        /// <summary>
        /// Runs once per finished drag rather than on every value change, so the volume setting is
        /// sent once per gesture.
        /// </summary>
        public async void OnVolumeSliderChangeComplete(object sender, EventArgs e)
        {
            await ViewModel.UpdateRobotVolumeSettings();
        }

        public void OnVolumeChanged(object sender, ValueChangedEventArgs e)
        {
            // The slider value is a double and the cast truncates it, so 42.7 becomes 42.
            ViewModel.UpdateVolumeImage((int)e.NewValue);
        }

        public Color UpdateTintColor(bool isEnabled)
        {
           return isEnabled ? ObroriaColor.Cyan : ObroriaColor.Cyan40Alpha;
        }

        public Color SetEnabledFrameColor(bool isEnabled)
        {
            return isEnabled ? Color.White : ObroriaColor.InactiveWhite;
        }

        public Color SetRobotLanguageColor(bool isEnabled)
        {
            return isEnabled ? ObroriaColor.DarkGray : ObroriaColor.Gray;
        }
    }
}
