/*
 * View model for a sign-up modal whose commands each dispatch a store action, and for each login
 * choice also record an analytics event. All five commands take IsNotLoadingObservable as their
 * can-execute source, so they are disabled while the store reports the loading spinner visible.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Redux;
using Obroria.Redux.Actions.AccountModalPage;
using Obroria.RobotCore;
using ReactiveUI;
using static Obroria.RobotCore.AnalyticsConstants;

namespace Obroria.ViewModels
{
    public class CreateAccountModalViewModel : ReactiveObject
    {
        public ReactiveCommand<Unit, Unit> CloseModalCommand;
        public ReactiveCommand<Unit, Unit> ObroriaLoginCommand;
        public ReactiveCommand<Unit, Unit> FacebookLoginCommand;
        public ReactiveCommand<Unit, Unit> GoogleLoginCommand;
        public ReactiveCommand<Unit, Unit> AppleLoginCommand;
        private readonly IAnalyticsService _analyticsService;

        public IObservable<bool> LoadingSpinnerVisibleObservable { get; }

        public IObservable<bool> IsNotLoadingObservable { get; }

        public CreateAccountModalViewModel(IAppStore store, IAnalyticsService analyticsService)
        {
            this._analyticsService = analyticsService;
            // Read from the store through Projections.LoadingSpinnerVisible and exposed as is;
            // IsNotLoadingObservable below is its negation.
            LoadingSpinnerVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            IsNotLoadingObservable = LoadingSpinnerVisibleObservable.Select((isLoading) => !isLoading);

            // The work is synchronous, and Task.FromResult only wraps it in a completed task to
            // fit CreateFromTask.
            CloseModalCommand = ReactiveCommand.CreateFromTask(() =>
            {
                store.Dispatch(new CloseModalSelected());
                return Task.FromResult(Unit.Default);
            }, IsNotLoadingObservable);

            ObroriaLoginCommand = ReactiveCommand.Create(() =>
            {
                // The store action is dispatched before the analytics event is tracked.
                store.Dispatch(new ObroriaCreateAccountSelected());
                this._analyticsService.TrackEvent(StartUp.SignUpModal, StartUp.SignUpModalObroriaSignUpCommand);
            }, IsNotLoadingObservable);

            FacebookLoginCommand = ReactiveCommand.Create(() =>
            {
                // The Facebook, Google and Apple commands share the SocialSignupSelected action
                // and differ only in the provider passed to it.
                store.Dispatch(new SocialSignupSelected(SocialAuthProvider.Facebook));
                this._analyticsService.TrackEvent(StartUp.SignUpModal, StartUp.SignUpModalFacebookSignUpCommand);

            }, IsNotLoadingObservable);

            GoogleLoginCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new SocialSignupSelected(SocialAuthProvider.Google));
                this._analyticsService.TrackEvent(StartUp.SignUpModal, StartUp.SignUpModalGoogleSignUpCommand);
            }, IsNotLoadingObservable);

            AppleLoginCommand = ReactiveCommand.Create(() =>
            {
                store.Dispatch(new SocialSignupSelected(SocialAuthProvider.Apple));
                this._analyticsService.TrackEvent(StartUp.SignInModal, StartUp.SignInModalAppleSignInCommand);
            }, IsNotLoadingObservable);

        }
    }
}
