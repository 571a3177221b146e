/*
 * Drives a delete-account screen with two commands that run remote work while the store's loading
 * spinner is shown. DeleteAccountCommand asks the user API to delete the user's data. It logs the
 * user out on success, shows an error modal otherwise, and tracks an analytics event for the click
 * and for each outcome. PrivacyPolicyCommand fetches terms and conditions for the user's region
 * and cached language, then dispatches a page to show them or an error alert. Both commands
 * dispatch LoadingStarted before their work and LoadingComplete after it.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.Auth;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.TermsAndConditions;
using Obroria.Redux.Effects;
using Obroria.RobotCore;
using Obroria.RobotCore.TermsAndConditions;
using Obroria.RobotCore.User;
using Obroria.Ui.Models;
using Obroria.Ui.Modals;
using static Obroria.RobotCore.AnalyticsConstants;
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class DeleteAccountViewModel : ReactiveObject
    {
        private readonly IAppStore _store;
        private readonly IStringProvider _stringProvider;
        private readonly IUserService _userService;
        private readonly IUserCacheRepository _userCacheRepository;
        private readonly IUserApiRepository _userApiRepository;
        private readonly ITermsAndConditionsService _termsAndConditionsService;
        private readonly IModalPresenter _modalPresenter;
        private readonly IAnalyticsService _analyticsService;
        public ReactiveCommand<Unit, Unit> PrivacyPolicyCommand;
        public ReactiveCommand<Unit, Unit> DeleteAccountCommand;

        public IObservable<bool> LoadingSpinnerIsVisibleObservable { get; set; }

        public DeleteAccountViewModel(IAppStore store, IStringProvider stringProvider, IUserService userService, IUserCacheRepository userCacheRepository, IUserApiRepository userApiRepository,
            ITermsAndConditionsService termsAndConditionsService, IModalPresenter modalPresenter, IAnalyticsService analyticsService)
        {
            this._store = store;
            this._stringProvider = stringProvider;
            this._userService = userService;
            this._userCacheRepository = userCacheRepository;
            this._userApiRepository = userApiRepository;
            this._termsAndConditionsService = termsAndConditionsService;
            this._modalPresenter = modalPresenter;
            this._analyticsService = analyticsService;
            // Mirrors the store's loading-spinner flag, which both commands toggle through
            // LoadingStarted and LoadingComplete.
            LoadingSpinnerIsVisibleObservable = store.Observe(Projections.LoadingSpinnerVisible);

            DeleteAccountCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                this._analyticsService.TrackEvent(DeleteAccountPage.PageName, DeleteAccountPage.DeleteAccountClicked);
                // Starts false so a thrown exception falls through to the error branch.
                bool deleteSuccess = false;
                this._store.Dispatch(new LoadingStarted());

                try
                {
                    deleteSuccess = await this._userApiRepository.DeleteUserData();
                }
                catch (Exception ex)
                {
                    // The exception is logged, not rethrown, and the command then treats the
                    // delete as failed.
                    StructuredLogging.StructuredLogger.Error($"Error deleting the user: {ex}");
                }

                // The spinner is cleared before either the logout or the error modal is
                // dispatched.
                store.Dispatch(new LoadingComplete());

                // Only an explicit true result logs the user out.
                if (deleteSuccess == true)
                {
                    this._analyticsService.TrackEvent(DeleteAccountPage.PageName, DeleteAccountPage.DeleteAccountLoggedOut);
                    this._store.Dispatch(new LogOutRequested());
                }
                else
                {
                    this._analyticsService.TrackEvent(DeleteAccountPage.PageName, DeleteAccountPage.DeleteAccountError);
                    ModalOptions options = new ModalOptions
                    {
                        ModalKey = "SaveAccountErrorModal",
                        TitleToken = "error_dialog_title",
                        BodyToken = "delete_account_error_message",
                        OptionsTokens = new [] { "ok_button" },
                        ModalIcon = "icon_warning_critical"
                    };

                    this._modalPresenter.PresentMultiOptionModal(options);
                }
            });

            PrivacyPolicyCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // Strings are read before the try so the catch block can reuse them for the same
                // alert.
                var failedToLoadTitle = _stringProvider.GetString("t_and_c_failed_to_load_title");
                var failedToLoadDescription = _stringProvider.GetString("t_and_c_failed_to_load_description");
                try
                {
                    // Started inside the try so the finally block always pairs it with
                    // LoadingComplete, including on the early return below.
                    store.Dispatch(new LoadingStarted());

                    var userData = _userCacheRepository.GetUserData();
                    // Either part may be null, and a null language name is passed on to the terms
                    // lookup as it is.
                    var languageName = userData?.LanguagePreference?.Name;
                    var regionName = await this._userService.GetUserRegion();

                    var termsAndConditions = await _termsAndConditionsService.GetTermsAndConditions(regionName, languageName);
                    var eulaText = termsAndConditions?.Content;

                    // A null result or empty content is treated like a failure and shows the same
                    // alert as an exception.
                    if (string.IsNullOrEmpty(eulaText))
                    {
                        store.Dispatch(new ShowErrorAlert(failedToLoadTitle, failedToLoadDescription, "icon_warning_critical"));
                        return;
                    }

                    store.Dispatch(new ShowEulaPage("account_settings_privacy_policy", eulaText));
                }
                catch (Exception)
                {
                    // Any exception from the lookup ends in the generic failure alert; the
                    // exception itself is not logged.
                    store.Dispatch(new ShowErrorAlert(failedToLoadTitle, failedToLoadDescription, "icon_warning_critical"));
                }
                finally
                {
                    store.Dispatch(new LoadingComplete());
                }
            });
        }
    }
}
