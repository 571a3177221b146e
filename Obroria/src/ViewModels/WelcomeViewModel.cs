/*
 * Backs the welcome page: on construction it derives an environment label from the API stage and a
 * version label from the app version service. Its sign-in and sign-up commands dispatch
 * LoadingStarted, then a page action, then record an analytics event. Each activation reads the
 * Auth0LoginEnabled feature status. That status picks between the Auth0 and regular sign-in
 * actions and hides sign-up when Auth0 is on.
 */
using System;
using System.Reactive;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.WelcomePage;
using Obroria.RobotCore;
using Obroria.RobotCore.Api.Cdf;
using Obroria.Status;
using Obroria.Utils;
using ReactiveUI;
using AppPages = Obroria.Redux.Actions.AppPages;

namespace Obroria.ViewModels
{
    public class WelcomeViewModel : Ui.ViewModelBase
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the static
        /// TranslateExtension.StringProviderService must already be set when this view model is
        /// created.
        /// </summary>
        private readonly string _appVersionLabel = TranslateExtension.StringProviderService.GetString("account_settings_app_version");
        private readonly IAppStore _store;
        private readonly IAnalyticsService _analyticsService;
        private readonly IAppVersion _appVersionService;
        private string _appVersion;
        private string _environment;
        private bool _signUpVisible;
        /// <summary>
        /// False until the first activation, so a SignInCommand run before then takes the regular
        /// sign-in path.
        /// </summary>
        private bool _auth0Mode = false;

        public ReactiveCommand<Unit, Unit> ChangeEnvironmentCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> SignInCommand;
        public ReactiveCommand<Unit, Unit> SignUpCommand;
        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; }
        public Interaction<(string promptText, string[] choices), string> ChangeEnvironmentInteraction { get; private set; }

        public bool SignUpVisible
        {
            get => _signUpVisible;
            set => this.RaiseAndSetIfChanged(ref _signUpVisible, value);
        }

        public string Environment
        {
            get => _environment;
            set => this.RaiseAndSetIfChanged(ref _environment, value);
        }

        public string AppVersion
        {
            get => _appVersion;
            set => this.RaiseAndSetIfChanged(ref _appVersion, value);
        }

        public bool Auth0Mode
        {
            get => _auth0Mode;
            set => this.RaiseAndSetIfChanged(ref _auth0Mode, value);
        }

        public WelcomeViewModel(
            IAppStore store,
            IAnalyticsService analyticsService,
            IAppVersion appVersionService,
            IAppConfiguration appConfiguration,
            ICdfApiClient cdfApiClient,
            IFeatureStatusService featureStatusService)
        {
            _store = store;
            _analyticsService = analyticsService;
            _appVersionService = appVersionService;
            LoadingSpinnerIsVisibleObservable = store.Observe<bool>(Projections.LoadingSpinnerVisible);

            var stage = appConfiguration.GetApiStage();
            // Production shows no label; any other stage shows its name, for example stage "dev"
            // sets Environment to "dev".
            Environment = stage == "prod" ? string.Empty : stage;
            
            // Runs after the services are stored, because it reads _appVersionService.
            SetAppVersionAndBuildNumber();

            SignInCommand = ReactiveCommand.Create(() =>
            {
                // Dispatched before either branch, so both sign-in paths begin with the same
                // loading action.
                store.Dispatch(new LoadingStarted());

                if (Auth0Mode)
                {
                    store.Dispatch(new Auth0SignInSelected());
                    _analyticsService.TrackEvent(AnalyticsConstants.StartUp.WelcomePage, AnalyticsConstants.StartUp.Auth0SignInCommand);
                }
                else
                {
                    store.Dispatch(new SignInSelected());
                    _analyticsService.TrackEvent(AnalyticsConstants.StartUp.WelcomePage, AnalyticsConstants.StartUp.WelcomePageSignInCommand);
                }
            });

            SignUpCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new LoadingStarted());
                store.Dispatch(new SignUpSelected());
                _analyticsService.TrackEvent(AnalyticsConstants.StartUp.WelcomePage, AnalyticsConstants.StartUp.WelcomePageSignUpCommand);
            });

            this.WhenActivated((System.Reactive.Disposables.CompositeDisposable disposable) =>
            {
                // Re-read on every activation, so a changed feature status is picked up the next
                // time the page activates.
                Auth0Mode = featureStatusService.GetStatus("Auth0LoginEnabled");
                SignUpVisible = !Auth0Mode;
            });
        }

        private void SetAppVersionAndBuildNumber()
        {
            var mainVersionString = _appVersionService.GetVersion();
            var buildNumberString = _appVersionService.GetBuild().ToString();

            // For example, version "2.3.1" and build 45 give "2.3.1 (45)"; a null or empty build
            // string leaves the version alone.
            mainVersionString = !string.IsNullOrEmpty(buildNumberString) ? $"{mainVersionString} ({buildNumberString})" : mainVersionString;

            // Joins the localized label and the version with a single space.
            AppVersion = $"{_appVersionLabel} {mainVersionString}";
        }
    }
}
