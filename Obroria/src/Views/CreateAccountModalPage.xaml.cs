/*
 * Shows a modal sign-in page. While the page is activated, its Obroria, Facebook, Google and Apple
 * buttons and gestures are bound to view-model commands. The view model's loading observable
 * switches the spinner on and blocks input. The sign-in frame slides up on first appearance and
 * slides down when the page is closed with the close or cancel button or with back. The close and
 * cancel click handlers are attached and detached as the page appears, disappears, sleeps and
 * resumes, and the Subscribed flag tracks whether they are attached.
 */
using Obroria.Models;
using Obroria.RobotCore;
using Obroria.Ui;
using Obroria.Utils;
using System;
using System.Reactive.Disposables;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ReactiveUI;
using Obroria.ViewModels;
using Obroria.Controls;
using System.Reactive.Linq;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateAccountModalPage : ObroriaContentPage<CreateAccountModalViewModel>, IAppStateAware
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly ICustomBrowser _customBrowser;

        private bool _firstAppearance = true;
        private bool Subscribed = false;

        public CreateAccountModalPage(CreateAccountModalViewModel viewModel, IAnalyticsService analyticsService, ICustomBrowser customBrowser,
                                      IPlatformService platformService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            _customBrowser = customBrowser;

            ViewModel = viewModel;

            if (Device.RuntimePlatform == Device.iOS)
            {
                AppleSignIn.IsVisible = true;
                AppleSignInButton.FontFamily = platformService.GetPlatformDefaultFontFamily();
                // When the adaptive height is positive, the font size is set to 43% of it, so a
                // height of 50 gives 21.5; otherwise the existing size is kept.
                AppleSignInButton.AdaptiveFontSize = AppleSignInButton.AdaptiveHeight > 0 ? AppleSignInButton.AdaptiveHeight * 0.43 : AppleSignInButton.AdaptiveFontSize;
            }

            // Each binding is disposed with the activation scope, so all of them are dropped when
            // the page deactivates.
            this.WhenActivated(disposable =>
            {
                // This button is bound through its "Clicked" event, named explicitly; the other
                // bindings rely on the control's default event.
                this.BindCommand(ViewModel, vm => vm.ObroriaLoginCommand, v => v.ObroriaSignInButton, "Clicked").DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.FacebookLoginCommand, v => v.FacebookGesture).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.FacebookLoginCommand, v => v.FacebookSignInButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.GoogleLoginCommand, v => v.GoogleGesture).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.GoogleLoginCommand, v => v.GoogleSignInButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.AppleLoginCommand, v => v.AppleGesture).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.AppleLoginCommand, v => v.AppleSignInButton).DisposeWith(disposable);

                // The same observable drives input transparency and spinner visibility, so while
                // it reports true the main container ignores taps.
                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.MainContainer.InputTransparent).DisposeWith(disposable);
                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);

                ViewModel.LoadingSpinnerVisibleObservable.Subscribe().DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The frame is made visible on every appearance, but it only animates on the first.
            ObroriaSignInFrame.IsVisible = true;

            if (_firstAppearance)
            {
                SlideUpAnimation.Animate(ObroriaSignInFrame);
                _firstAppearance = false;
            }

            // The flag stops the close and cancel handlers from being attached a second time if
            // they are already attached.
            if(!Subscribed)
            {
                Subscribed = true;
                CloseModalButton.Clicked += CloseModalButton_Clicked;
                CancelButton.Clicked += CloseModalButton_Clicked;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Subscribed = false;
            CloseModalButton.Clicked -= CloseModalButton_Clicked;
            CancelButton.Clicked -= CloseModalButton_Clicked;
        }

        protected override bool OnBackButtonPressed()
        {
            // The frame slides down by the container's bottom padding, and the transition type is
            // set before the base class handles back navigation.
            SlideDownAnimation.Animate(ObroriaSignInFrame, MainContainer.Padding.Bottom);
            App.Navigator.CurrentTransitionType = TransitionType.SlideDownFade;
            return base.OnBackButtonPressed();
        }

        private void CloseModalButton_Clicked(object sender, EventArgs e)
        {
            // The slide-down is started before the close command runs.
            SlideDownAnimation.Animate(ObroriaSignInFrame, MainContainer.Padding.Bottom);
            ViewModel.CloseModalCommand.Execute();
        }

        public void OnResumeApplicationAsync()
        {
            Subscribed = true;

            // Resume attaches the handlers without checking the flag.
            CloseModalButton.Clicked += CloseModalButton_Clicked;
            CancelButton.Clicked += CloseModalButton_Clicked;

            // In the event of the user escaping out of the login process we need to kill the loading bar
            _customBrowser.HandleBackButton();
        }

        public void OnSleepApplicationAsync()
        {
            // Handlers are removed only when the flag says they are attached.
            if(Subscribed)
            {
                Subscribed = false;
                CloseModalButton.Clicked -= CloseModalButton_Clicked;
                CancelButton.Clicked -= CloseModalButton_Clicked;
            }
        }
    }
}
