/*
 * Connects a WelcomeViewModel to the welcome screen's XAML controls through ReactiveUI bindings,
 * and records a page view with the analytics service each time the page appears. The constructor
 * runs InitializeComponent before it reads LoadingSpinner. Each subscription is tied to the
 * activation disposable, so it ends when the page deactivates. One loading observable controls the
 * spinner's visibility, its effect and input blocking.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Obroria.Controls;
using Obroria.RobotCore;
using Obroria.Ui;
using Obroria.ViewModels;
using ReactiveUI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WelcomePage : ObroriaContentPage<WelcomeViewModel>
    {
        private readonly IAnalyticsService _analyticsService;

        public WelcomePage(WelcomeViewModel viewModel, IAnalyticsService analyticsService)
        {
            InitializeComponent();

            _analyticsService = analyticsService;
            ViewModel = viewModel;

            // The XAML must give LoadingSpinner at least one effect, or index 0 throws. The effect
            // is kept here so it can be put back after Clear removes it.
            var spinEffect = LoadingSpinner.Effects[0];

            this.WhenActivated(disposable =>
            {
                //Toggle spinner visibility
                ViewModel
                    .LoadingSpinnerIsVisibleObservable
                    .Subscribe(v =>
                    {
                        LoadingSpinner.IsVisible = v;
                        if (v)
                        {
                            // The count check stops a repeated true value from adding the effect a
                            // second time.
                            if (LoadingSpinner.Effects.Count == 0)
                            {
                                LoadingSpinner.Effects.Add(spinEffect);
                            }
                        }
                        else
                        {
                            // Hiding the spinner also drops its effect until the next true value.
                            LoadingSpinner.Effects.Clear();
                        }
                    })
                    .DisposeWith(disposable);

                // While loading, the sign-in button, sign-up label and container ignore touches,
                // which blocks repeated sign-in or sign-up taps.
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.SignInButton.InputTransparent).DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.SignUpLabel.InputTransparent).DisposeWith(disposable);
                ViewModel.LoadingSpinnerIsVisibleObservable.BindTo(this, v => v.WelcomeContainer.InputTransparent).DisposeWith(disposable);

                //Bind View Model Environment label
                this.Bind(ViewModel, vm => vm.Environment, v => v.EnvironmentLabel.Text)
                    .DisposeWith(disposable);

                //Bind sign in
                this.BindCommand(ViewModel, vm => vm.SignInCommand, v => v.SignInButton, nameof(SignInButton.Clicked)).DisposeWith(disposable);

                //Bind sign up
                this.BindCommand(ViewModel, vm => vm.SignUpCommand, v => v.SignupLabelGesture,
                    nameof(TapGestureRecognizer.Tapped)).DisposeWith(disposable);
                
                //Bind sign up layout's visibility
                this.Bind(ViewModel, vm => vm.SignUpVisible, v => v.SignUpLayout.IsVisible)
                    .DisposeWith(disposable);
                
                this.Bind(ViewModel, vm => vm.AppVersion,
                        v => v.AppVersionLabel.Text)
                    .DisposeWith(disposable);
            });
        }
        

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, so returning to the page logs another view.
            _analyticsService.TrackPageView(AnalyticsConstants.WelcomePage.PageName);
        }
    }
}
