/*
 * Backs the account settings screen. Most commands just dispatch a navigation or logout action to
 * the app store; the delete-account command also records an analytics event first. The
 * privacy-policy command loads the terms text and shows it, or shows an error alert if loading
 * fails. A merged observable drives the loading spinner. The constructor wires up every command
 * and reads the Alexa feature flag once, and SetAppVersionAndBuildNumber must be called separately
 * to fill AppVersion.
 */
using AutoMapper;
using Obroria.VeldeNex;
using Obroria.Ui.Account.Cells;
using Obroria.Ui.Models;
using Obroria.Ui.Services.Alerts;
using Xamarin.Forms;
using System;
using System.Reactive.Linq;
using Obroria.Ui.Common;
using ReactiveUI;
using System.Collections.Generic;
using System.Reactive;
using Obroria.RobotCore.TermsAndConditions;
using Obroria.Redux;
using Obroria.Redux.Actions.AccountSettings;
using Obroria.Utils;
using Obroria.RobotCore;
using Obroria.Internationalization;
using Obroria.Redux.JournalState;
using Obroria.RobotCore.User;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.AccountSettingsPage;
using Obroria.Redux.Actions.Menu;
using Obroria.Redux.Actions.TermsAndConditions;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.Auth;
using Obroria.Status;
using Obroria.Redux.Actions.AppStart;

namespace Obroria.Ui.Account
{
	public class AccountViewModel : ReactiveObject, IActivatableViewModel
	{
		private string _appVersion;
		ViewModelActivator IActivatableViewModel.Activator => _activator;
		private readonly ViewModelActivator _activator = new ViewModelActivator();

		public IObservable<bool> LoadingSpinnerVisibleObservable { get; }

    /// <summary>
    /// Resolved once when the instance is created, through the static TranslateExtension provider
    /// rather than the injected _stringProvider.
    /// </summary>
    private readonly string appVersionLabel = Obroria.Internationalization.TranslateExtension.StringProviderService.GetString("account_settings_app_version");

    public string AppVersion
    {
      get => _appVersion;
      // The setter stores the label, a space and the assigned value, so assigning "1.2.3" stores
      // "<label> 1.2.3". Assigning the getter's result back would prepend the label a second time.
      set
      {
        var appVersion = appVersionLabel + " " + value;
        this.RaiseAndSetIfChanged(ref _appVersion, appVersion);
      }
    }
    
    private bool _showNotificationPreferencesFrame = false;
    public bool ShowNotificationPreferencesFrame
    {
      get => _showNotificationPreferencesFrame;
      set => this.RaiseAndSetIfChanged(ref _showNotificationPreferencesFrame, value);
    }

    private bool _showAlexaAccountMenuItem = false;
    public bool ShowAlexaAccountMenuItem
    {
      get => _showAlexaAccountMenuItem;
      set => this.RaiseAndSetIfChanged(ref _showAlexaAccountMenuItem, value);
    }

    public ReactiveCommand<Unit, Unit> AlexaCommand;
    public ReactiveCommand<Unit, Unit> NotificationsCommand;
    public ReactiveCommand<Unit, Unit> AccountInformationCommand;
    public ReactiveCommand<Unit, Unit> AccountPreferencesCommand;
    public ReactiveCommand<Unit, Unit> LogoutCommand;
    public ReactiveCommand<Unit, Unit> ChangePasswordCommand;
    public ReactiveCommand<Unit, Unit> PrivacyPolicyCommand;
    public ReactiveCommand<Unit, Unit> DeleteAccountCommand;

    private readonly IAppVersion _appVersionService;
    private readonly IStringProvider _stringProvider;
    private readonly IAppStore _store;
    private readonly IUserCacheRepository _userCacheRepository;
    private readonly IUserService _userService;
    private readonly IAnalyticsService _analyticsService;
    private readonly IFeatureStatusService _featureService;

    public AccountViewModel(
      IAppStore store,
      IAppVersion appVersionService,
      ITermsAndConditionsService termsAndConditionsService,
      IStringProvider stringProvider,
      IUserCacheRepository userCacheRepository,
      IUserService userService,
      IAnalyticsService analyticsService,
      IFeatureStatusService featureService)
    {
      _stringProvider = stringProvider;
      _appVersionService = appVersionService;
      _store = store;
      _userCacheRepository = userCacheRepository;
      _userService = userService;
      _analyticsService = analyticsService;
      _featureService = featureService;

      ShowNotificationPreferencesFrame = false;

      // The flag is read only here, so a status change after construction does not update the menu
      // item.
      ShowAlexaAccountMenuItem = _featureService.GetStatus("AlexaAccountLinking");
      
			AlexaCommand = ReactiveCommand.Create(() =>
			{
				store.Dispatch(new OpenAlexaTeaserPage());
			});

      NotificationsCommand = ReactiveCommand.Create(() =>
      {
        store.Dispatch(new OpenNotificationPreferencesPage());
      });

      AccountInformationCommand = ReactiveCommand.Create(() =>
      {
        store.Dispatch(new AccountInformationSelected());
      });

      AccountPreferencesCommand = ReactiveCommand.Create(() =>
      {
        store.Dispatch(new AccountPreferencesSelected());
      });

      LogoutCommand = ReactiveCommand.Create(() =>
      {
        store.Dispatch(new LogOutRequested());
      });

      ChangePasswordCommand = ReactiveCommand.Create(() =>
      {
        store.Dispatch(new OpenChangePasswordPage());
      });

      DeleteAccountCommand = ReactiveCommand.Create(()=>
      {
        // The event is tracked before the dispatch, so it is recorded even if handling the
        // dispatched action fails.
        _analyticsService.TrackEvent(AnalyticsConstants.AccountPage.PageName, AnalyticsConstants.AccountPage.DeleteAccountPageSelected);
        store.Dispatch(new DeleteAccountSelected());
      });

			PrivacyPolicyCommand = ReactiveCommand.CreateFromTask(async () =>
			{
                // Both strings are fetched before the try block so the empty-content path and the
                // exception path show the same alert.
                var failedToLoadTitle = _stringProvider.GetString("t_and_c_failed_to_load_title");
                var failedToLoadDescription = _stringProvider.GetString("t_and_c_failed_to_load_description");
				try
				{
					// Dispatched inside the try so the finally block always pairs it with
					// LoadingComplete, including after the early return below.
					store.Dispatch(new LoadingStarted());
					var userData = _userCacheRepository.GetUserData();
					// Missing user data or a missing language preference yields a null language
					// name, which is passed on unchanged.
					var languageName = userData?.LanguagePreference?.Name;
					var regionName = await _userService.GetUserRegion();

					var tnc = await termsAndConditionsService.GetTermsAndConditions(regionName,languageName);
					var eulaText = tnc?.Content;
					// A null result or empty content is treated as a load failure: the alert is
					// shown, and the finally block still ends loading.
					if (string.IsNullOrEmpty(eulaText))
					{
						store.Dispatch(new ShowErrorAlert(
							failedToLoadTitle,
							failedToLoadDescription));
						return;
					}
					store.Dispatch(new ShowEulaPage("account_settings_privacy_policy", eulaText));
				}
				catch (Exception)
				{
					store.Dispatch(new ShowErrorAlert(
                        failedToLoadTitle,
                        failedToLoadDescription));
				}
				finally
				{
					store.Dispatch(new LoadingComplete());
				}
			});
      
      // DeleteAccountCommand is not in this list, so its execution never drives the spinner.
      var commandExecuting = new List<IObservable<bool>>
      {
        AlexaCommand.IsExecuting,
        NotificationsCommand.IsExecuting,
        AccountInformationCommand.IsExecuting,
        AccountPreferencesCommand.IsExecuting,
        LogoutCommand.IsExecuting,
        ChangePasswordCommand.IsExecuting,
        PrivacyPolicyCommand.IsExecuting
      };

      // The merge forwards whichever source emitted most recently. For example, a command
      // finishing emits false and can hide the spinner even while the store projection last
      // reported true.
      LoadingSpinnerVisibleObservable = Observable.Merge(
        store.Observe(Projections.LoadingSpinnerVisible),
        Observable.Merge(commandExecuting)
      );
    }

    public void OpenLandingPage()
    {
      _store.Dispatch(new OpenHomePage());
    }

    public void SetAppVersionAndBuildNumber()
    {
      // Marshalled to the main thread because setting AppVersion raises a property change that
      // bound UI reacts to.
      Device.BeginInvokeOnMainThread(() =>
      {
        if (_appVersionService != null)
        {
          var appVersion = _appVersionService.GetVersion();
          var buildNumber = _appVersionService.GetBuild().ToString();
          // The dot is left out only when the build string is empty. For example, version "2.1"
          // with build 45 gives "2.1.45", which the setter then prefixes with the label.
          var separator = string.IsNullOrEmpty(buildNumber) ? string.Empty : ".";
          AppVersion = appVersion + separator + buildNumber;
        }
      });
    }
  }
}
