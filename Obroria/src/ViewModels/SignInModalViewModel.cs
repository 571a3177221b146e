/*
 * Backs the sign-in options modal: a close command, an own-account login and three social logins,
 * each dispatching a store action and, for the logins, recording an analytics event. The store's
 * loading-spinner projection is inverted into IsNotLoadingObservable. That observable is passed as
 * the can-execute observable to all five commands, so none of them can run while the spinner is
 * showing.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.AccountModalPage;
using Obroria.Redux.Actions.SignInModalPage;
using Obroria.Utils;
using ReactiveUI;
using Obroria.RobotCore;
using Obroria.Internationalization;

namespace Obroria.ViewModels
{
    public class SignInModalViewModel : ReactiveObject
    {
        private readonly IAnalyticsService _analyticsService;

        public IObservable<bool> LoadingSpinnerVisibleObservable { get; }
        public IObservable<bool> IsNotLoadingObservable { get; }
        public ReactiveCommand<Unit, Unit> CloseModalCommand;
        public ReactiveCommand<Unit, Unit> ObroriaLoginCommand;
        public ReactiveCommand<Unit, Unit> FacebookLoginCommand;
        public ReactiveCommand<Unit, Unit> GoogleLoginCommand;
        public ReactiveCommand<Unit, Unit> AppleLoginCommand;

        public SignInModalViewModel(IAppStore store, IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
            LoadingSpinnerVisibleObservable = store.Observe<bool>(Projections.LoadingSpinnerVisible);
            // Emits true while loading is off; for example, a spinner value of true disables every
            // command below.
            IsNotLoadingObservable = LoadingSpinnerVisibleObservable.Select(isLoading => !isLoading);

            // The returned task is already completed, so the command finishes as soon as the
            // action is dispatched.
            CloseModalCommand = ReactiveCommand.CreateFromTask(() =>
            {
                store.Dispatch(new CloseModalSelected());
                return Task.FromResult(Unit.Default);
            }, IsNotLoadingObservable);

            // Dispatches before tracking, so the analytics call runs only if Dispatch returns
            // without throwing.
            ObroriaLoginCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new ObroriaLoginSelected());
                _analyticsService.TrackEvent(AnalyticsConstants.StartUp.SignInModal, AnalyticsConstants.StartUp.SignInModalObroriaSignInCommand);
            }, IsNotLoadingObservable);

            FacebookLoginCommand = ReactiveCommand.Create(() =>
            {
                // The three social commands share SocialLoginRequested and differ only in the
                // provider value and the analytics event name.
                store.Dispatch(new SocialLoginRequested(SocialAuthProvider.Facebook));
                _analyticsService.TrackEvent(AnalyticsConstants.StartUp.SignInModal, AnalyticsConstants.StartUp.SignInModalFacebookSignInCommand);
            }, IsNotLoadingObservable);

            GoogleLoginCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new SocialLoginRequested(SocialAuthProvider.Google));
                _analyticsService.TrackEvent(AnalyticsConstants.StartUp.SignInModal, AnalyticsConstants.StartUp.SignInModalGoogleSignInCommand);
            }, IsNotLoadingObservable);

            AppleLoginCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new SocialLoginRequested(SocialAuthProvider.Apple));
                _analyticsService.TrackEvent(AnalyticsConstants.StartUp.SignInModal, AnalyticsConstants.StartUp.SignInModalAppleSignInCommand);
            }, IsNotLoadingObservable);
        }
    }
}
