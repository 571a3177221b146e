/*
 * Connects a sign-in modal page to its view model. The Obroria, Facebook, Google and Apple login
 * commands are bound to buttons and tap gestures, and the view model's spinner observable shows a
 * loading spinner and blocks input to the page. The Close and Cancel buttons share one handler
 * that slides the sign-in frame down and runs the view model's close command. The Subscribed flag
 * records whether that handler is attached. Both the page lifecycle (appearing and disappearing)
 * and the app's sleep and resume callbacks update it.
 */
using System;
using System.Reactive.Disposables;
using Obroria.Controls;
using Obroria.Models;
using Obroria.RobotCore;
using Obroria.Ui;
using Obroria.Utils;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInModalPage : ObroriaContentPage<SignInModalViewModel>, IAppStateAware
    {
        private readonly IAnalyticsService _analyticsService;
        private readonly ICustomBrowser _customBrowser;
        /// <summary>
        /// Only the first OnAppearing plays the slide-up animation. Later appearances just make the
        /// frame visible.
        /// </summary>
        private bool _firstAppearance = true;
        /// <summary>
        /// True while the Close and Cancel handlers are attached. OnAppearing checks it before
        /// attaching, and OnSleepApplicationAsync checks it before detaching.
        /// </summary>
        private bool Subscribed = false;

        public SignInModalPage(SignInModalViewModel viewModel, IAnalyticsService analyticsService, ICustomBrowser customBrowser, IPlatformService platformService)
        {
            InitializeComponent();
            _analyticsService = analyticsService;
            _customBrowser = customBrowser;
            ViewModel = viewModel;

            if (Device.RuntimePlatform == Device.iOS)
            {
                AppleSignIn.IsVisible = true;

                // Fonts are too small on iPad, so match font sizes to other buttons
                AppleSignInButton.FontFamily = platformService.GetPlatformDefaultFontFamily();
                // With an AdaptiveHeight of 50 the font size becomes 21.5. A height of zero or
                // less keeps the existing font size.
                AppleSignInButton.AdaptiveFontSize = AppleSignInButton.AdaptiveHeight > 0 ? AppleSignInButton.AdaptiveHeight * .43 : AppleSignInButton.AdaptiveFontSize;
            }

            // These bindings are created each time the page activates and are disposed on
            // deactivation through the supplied disposable.
            this.WhenActivated(disposable =>
            {
                this.BindCommand(ViewModel, vm => vm.ObroriaLoginCommand, v => v.ObroriaSignInButton, "Clicked").DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.FacebookLoginCommand, v => v.FacebookGesture).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.FacebookLoginCommand, v => v.FacebookSignInButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.GoogleLoginCommand, v => v.GoogleGesture).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.GoogleLoginCommand, v => v.GoogleSignInButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.AppleLoginCommand, v => v.AppleGesture).DisposeWith(disposable);
                this.BindCommand(ViewModel, vm => vm.AppleLoginCommand, v => v.AppleSignInButton).DisposeWith(disposable);
                // While the observable emits true, touches pass through MainContainer and the
                // spinner is shown. When it emits false, both are restored.
                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.MainContainer.InputTransparent).DisposeWith(disposable);
                ViewModel.LoadingSpinnerVisibleObservable.BindTo(this, v => v.LoadingSpinner.IsVisible).DisposeWith(disposable);
                ViewModel.LoadingSpinnerVisibleObservable.Subscribe().DisposeWith(disposable);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ObroriaSignInFrame.IsVisible = true;
            if (_firstAppearance)
            {
                SlideUpAnimation.Animate(ObroriaSignInFrame);
                _firstAppearance = false;
            }
            if (!Subscribed)
            {
                Subscribed = true;
                CloseModalButton.Clicked += CloseModalButton_Clicked;
                CancelButton.Clicked += CloseModalButton_Clicked;
            }
            _analyticsService.TrackPageView(AnalyticsConstants.SignInModalPage.PageName);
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
            // The frame slides down by the container's bottom padding. The transition type is set
            // before calling base.
            SlideDownAnimation.Animate(ObroriaSignInFrame, MainContainer.Padding.Bottom);
            App.Navigator.CurrentTransitionType = TransitionType.SlideDownFade;
            return base.OnBackButtonPressed();
        }

        private void CloseModalButton_Clicked(object sender, EventArgs e)
        {
            SlideDownAnimation.Animate(ObroriaSignInFrame, MainContainer.Padding.Bottom);
            // The slide-down animation is started first, then the close command runs.
            ViewModel.CloseModalCommand.Execute();
        }

        public void OnResumeApplicationAsync()
        {
            // Unlike OnAppearing, this attaches the handlers without first checking Subscribed.
            Subscribed = true;
            CloseModalButton.Clicked += CloseModalButton_Clicked;
            CancelButton.Clicked += CloseModalButton_Clicked;

            // After resuming, the custom browser is asked to handle the back button.
            _customBrowser.HandleBackButton();
        }

        public void OnSleepApplicationAsync()
        {
            // Skips detaching when the handlers are already detached, for example after
            // OnDisappearing.
            if (Subscribed)
            {
                Subscribed = false;
                CloseModalButton.Clicked -= CloseModalButton_Clicked;
                CancelButton.Clicked -= CloseModalButton_Clicked;
            }
        }
    }
}
