/*
 * Builds the running app and wires its screen flow. Bootstrap runs the RobotCore bootstrapper with
 * this app's page, view and view model registrations plus any the caller adds. It then starts
 * analytics, keeps three services in static fields, merges and subscribes the sagas, and hands
 * that subscription to the new ObroriaApp. Most of the code is the navigation saga: it receives
 * every dispatched store action together with a state, on the main thread, and runs a long chain
 * of independent type tests; each test pushes, pops or replaces pages, modals and popups on
 * App.Navigator, or dispatches follow-up actions. The private helpers at the end pop stacks, make
 * a page type the current route and choose the product control page version. The
 * ToggleDashReplenishment handler reads _dashManager, which Bootstrap fills before it subscribes
 * the sagas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.Controls;
using Obroria.Extensions;
using Obroria.Features;
using Obroria.HubCode.Cloud;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions;
using Obroria.Redux.Actions.DeviceConnectionErrorAlert;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.FindProductDetailsPage;
using Obroria.Redux.Actions.FindProductDetailsSelectionPage;
using Obroria.Redux.Actions.LandingPage;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.MessageBanners;
using Obroria.Redux.Actions.ProductControl;
using Obroria.Redux.Actions.ProductControl.Crosswave;
using Obroria.Redux.Actions.ProductControl.Mapping;
using Obroria.Redux.Actions.R5BumperPage;
using Obroria.Redux.Actions.RobotPairingWarrantyPage;
using Obroria.Redux.Actions.ScanQRCodePage;
using Obroria.Redux.Auth;
using Obroria.Redux.Initialize;
using Obroria.Redux.Provisioning;
using Obroria.Redux.ProductControlPage;
using Obroria.RobotCore;
using Obroria.RobotCore.CloudPubSub;
using Obroria.RobotCore.Content.Models;
using Obroria.RobotCore.DashReplenishment;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Products;
using Obroria.Status;
using Obroria.RobotCore.Version;
using Obroria.Sagas;
using Obroria.Services;
using Obroria.Ui.Account;
using Obroria.Ui.Alerts;
using Obroria.Ui.Alexa;
using Obroria.Ui.DashReplenishment;
using Obroria.Ui.Hamburger;
using Obroria.Ui.Landing;
using Obroria.Ui.Loading;
using Obroria.Ui.Modals;
using Obroria.Ui.Pairing;
using Obroria.Ui.Pairing.DeviceConnection;
using Obroria.Ui.Pairing.Finalizing;
using Obroria.Ui.Pairing.Finalizing.Alerts;
using Obroria.Ui.Pairing.TurnOn;
using Obroria.Ui.Pairing.Wifi;
using Obroria.Ui.ProductControl;
using Obroria.Ui.ProductControl.Crosswave;
using Obroria.Ui.ProductControl.CrosswaveMaintenance;
using Obroria.Ui.ProductControl.FilterInfoModal;
using Obroria.Ui.ProductControl.HybridPowerMode;
using Obroria.Ui.ProductControl.Maintenance;
using Obroria.Ui.ProductControl.Scheduling;
using Obroria.Ui.ProductControlV2.Products.Air;
using Obroria.Ui.ProductControlV2.Products.Mapping;
using Obroria.Ui.ProductControlV2.Scheduling;
using Obroria.Ui.Provisioning;
using Obroria.Ui.Provisioning.QRCodeEntry;
using Obroria.Ui.Regional;
using Obroria.Ui.SupportAndLegal;
using Obroria.Ui.TermsAndConditions;
using Obroria.Utils;
using Obroria.ViewModels;
using Obroria.Views;
using ReactiveUI;
using SimpleInjector;
using StructuredLogging;
using Xamarin.Forms;

namespace Obroria.VeldeNex
{
    public static partial class AppBootstrapper
    {
        private static IFeatureStatusService _featureFlagService;
        /// <summary>
        /// Set once in Bootstrap from the finished container. The navigation saga's
        /// ToggleDashReplenishment handler awaits SetupAsync on it, so the field stays null until
        /// Bootstrap has reached that assignment.
        /// </summary>
        private static IDashReplenishmentManager _dashManager;
        private static IStringProvider _stringProvider;

        /// <summary>
        /// Returns the app object that owns the RobotCore app, its container and the saga
        /// subscription. Every step after RobotCoreAppBootstrapper.Bootstrap resolves from the
        /// completed container, so the order here matters: registrations first, then analytics,
        /// then the cached services, then the sagas.
        /// </summary>
        public static ObroriaApp Bootstrap(IList<Action<Container>> moreRegistrations)
        {
            StructuredLogger.Debug("Bootstrap the application",
                StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown,
                StructuredLog.SLogCode.Unknown, "");

            // The state-observation scheduler is ReactiveUI's main thread scheduler, so state
            // changes reach observers on the UI thread. The callback passed as
            // moreContainerRegistration is where this app adds its own types to the container that
            // the RobotCore bootstrapper builds.
            RobotCoreApp robotCoreApp = RobotCoreAppBootstrapper.Bootstrap(
                observeStateScheduler: RxApp.MainThreadScheduler,
                moreContainerRegistration: container =>
                {
                    // MethodTimer.Time wraps the whole registration block, including the caller's
                    // registrations, so the time it reports covers both.
                    MethodTimer.Time("AppBootstrapper DI registrations", () =>
                    {
                        // Register<T>() with no lifestyle takes the container's default lifestyle,
                        // which in SimpleInjector is transient unless configured otherwise. The
                        // saga below therefore normally gets a new page or view model from each
                        // GetInstance call, and this is why its handlers initialize the page they
                        // have just resolved before pushing it.
                        container.Register<MenuPage>();
                        container.Register<LandingPage>();
                        container.Register<SpinnerViewModel>();
                        container.Register<SkipSetupViewModel>();
                        container.Register<SupportViewModel>();
                        container.Register<SupportProductSelectedViewModel>();
                        container.Register<SupportProductVideosViewModel>();
                        container.Register<UploadDebugLogViewModel>();
                        container.Register<SignInPage>();
                        container.Register<SpinnerPage>();
                        container.Register<ProductControlPage>();
                        container.Register<ManageDurablePage>();
                        container.Register<UserGuidePage>();
                        container.Register<SupportPage>();
                        container.Register<SupportProductSelectedPage>();
                        container.Register<SupportProductVideosPage>();
                        container.Register<ContactUsPage>();
                        container.Register<UploadDebugLogPage>();
                        container.Register<DebugLogUploadedPage>();
                        container.Register<ProductFirmwarePage>();
                        container.Register<WarrantySettingsPage>();
                        container.Register<RemoveRobotPage>();
                        container.Register<FactoryResetPage>();
                        container.Register<ProductControlRobotView>();
                        container.Register<ProductControlScheduleView>();
                        container.Register<ProductControlHistoryView>();
                        container.Register<DurableSettingsModal>();
                        container.Register<ProductControlPageV2>();
                        container.Register<AirCareSettingsModal>();
                        container.Register<AlexaTeaserPage>();
                        container.Register<AlexaSuccessPage>();
                        container.Register<AlexaTeaserViewModel>();
                        container.Register<AlexaSuccessViewModel>();
                        container.Register<Obroria.Ui.DashReplenishment.ManageDashReplenishmentPage>();
                        container.Register<ManageDashReplenishmentViewModel>();
                        container.Register<Obroria.Ui.DashReplenishment.ManageDashReplenishmentSettingsPage>();
                        container.Register<ManageDashReplenishmentSettingsViewModel>();
                        container.Register<PairingCarouselPage>();
                        container.Register<TurnOnRobotWifiInstructionView>();
                        container.Register<WifiPermissionView>();
                        container.Register<FirmwareUpdateNeededPage>();
                        container.Register<UpdatingFirmwareLoadingPage>();
                        container.Register<ConnectingToRobotLoadingView>();
                        container.Register<ConnectionSuccessfulView>();
                        container.Register<WifiSelectNetworkView>();
                        container.Register<WifiOtherNetworkPage>();
                        container.Register<WifiPasswordPage>();
                        container.Register<FinalizingSetupView>();
                        container.Register<FinalizingCompleteView>();
                        container.Register<NameRobotView>();
                        container.Register<RobotPairingWarrantyPage>();
                        container.Register<SetUpProductPage>();
                        container.Register<FindProductDetailsSelectionPage>();
                        container.Register<FindProductDetailsPage>();
                        container.Register<ScanQRCodePage>();
                        container.Register<QRCodeManualEntryPage>();
                        container.Register<DeviceConnectionErrorAlertView>();
                        container.Register<DeviceConnectionErrorAlertContent>();
                        container.Register<ErrorAlert>();
                        container.Register<ErrorAlertContent>();
                        container.Register<SkipSetupPage>();
                        container.Register<SkipSetupView>();
                        container.Register<TurnOnProductPage>();
                        container.Register<R5BumperPage>();
                        container.Register<EditSchedulePage>();
                        container.Register<Obroria.Ui.ProductControl.Scheduling.EditScheduleMapAreaPage>();
                        container.Register<MappingEditPage>();
                        container.Register<MappingTargetedCleanPage>();
                        container.Register<MappingHistoryDetailView>();
                        container.Register<ProductControlV2ScheduleView>();
                        container.Register<StopModalPage>();
                        container.Register<StopModalContent>();
                        container.Register<FilterInfoModalPage>();
                        container.Register<FilterInfoModalContent>();
                        container.Register<CrosswaveMaintenance>();
                        container.Register<MultisurfaceMaintenance>();
                        container.Register<CrosswaveMaintenanceInformationModal>();
                        container.Register<CleanCyclePage>();
                        container.Register<FloorTypesPage>();
                        container.Register<FloorTypeSelectedPage>();
                        container.Register<CrosswaveResetModal>();
                        container.Register<WelcomePage>();
                        container.Register<CreateAccountPage>();
                        container.Register<CreateAccountModalPage>();
                        container.Register<SignInModalPage>();
                        container.Register<TermsAndConditionsPage>();
                        container.Register<EulaPage>();
                        container.Register<TestPage>();
                        container.Register<VideoPlayerPage>();
                        container.Register<HybridWebView>();
                        container.Register<AccountPage>();
                        container.Register<MenuButton>();
                        container.Register<ForgotPasswordPage>();
                        container.Register<ForgotPasswordModalPage>();
                        container.Register<ChangePasswordPage>();
                        container.Register<NotificationPreferencesPage>();
                        container.Register<ProductControlAirCareViewModel>();
                        container.Register<ProductControlAirCare280ViewModel>();
                        container.Register<ProductControlCrosswaveX7ViewModel>();
                        container.Register<AirCareMaintenanceViewModel>();
                        container.Register<AirCareHistoryViewModel>();
                        container.Register<MappingHistoryViewModel>();
                        container.Register<ProductControlV2ScheduleViewModel>();
                        container.Register<AirCare280HistoryViewModel>();
                        container.Register<ProductControlMappingRobotViewModel>();
                        container.Register<MappingMaintenanceViewModel>();
                        container.Register<ConsumableInformationModal>();
                        container.Register<ConsumableInformationContent>();
                        container.Register<ConsumableResetModal>();
                        container.Register<ConsumableResetContent>();
                        // The modal presenter is the only singleton in this list, so every page
                        // that takes an IModalPresenter shares one instance.
                        container.RegisterSingleton<IModalPresenter, ModalPresenter>();

                        // Caller-supplied registrations run in list order, after every type above,
                        // so each one can rely on those types; an empty list adds nothing.
                        // SimpleInjector by default rejects a second registration for a type that
                        // is already registered, so an entry that repeats a type above fails
                        // unless the container allows overriding.
                        foreach (var registration in moreRegistrations)
                        {
                            registration(container);
                        }
                    });

                    // The string provider is resolved only after every registration, including the
                    // caller's. SimpleInjector locks the container on its first resolve, and any
                    // registration after that throws, so this line has to stay after the timed
                    // block. The static TranslateExtension then has its provider before any page
                    // is built.
                    TranslateExtension.StringProviderService = container.GetInstance<IStringProvider>();
                });

            // Analytics is resolved and initialized here, timed, before the sagas subscribe, so it
            // is ready before the first navigation handler runs.
            IAnalyticsService analyticsService = robotCoreApp.Container.GetInstance<IAnalyticsService>();
            MethodTimer.Time("analyticsService.Init", () => analyticsService.Init());           

            // These lookups come after the RobotCore bootstrap has returned, when the container
            // holds every registration and is locked.
            _featureFlagService = robotCoreApp.Container.GetInstance<IFeatureStatusService>();
            _stringProvider = robotCoreApp.Container.GetInstance<IStringProvider>();
            _dashManager = robotCoreApp.Container.GetInstance<IDashReplenishmentManager>();
                        

            // Observable.Empty completes at once and emits nothing. The merged stream therefore
            // carries exactly what the navigation and notification preferences sagas emit, and
            // further sagas can be added as extra Merge arguments.
            IObservable<Unit> sagas =  
            MethodTimer.Time("AppBootstrapper Observable.Merge", () =>           
                Observable.Merge(
                    SagaHelpers.WrapSaga("Navigation", NavigationSaga(robotCoreApp.Container)),
                    SagaHelpers.WrapSaga("Notification Preferences", robotCoreApp.Container.GetInstance<NotificationPreferencesSaga>().Build()),
                    Observable.Empty<Unit>()));

            // Nothing reacts to actions until this Subscribe. The returned subscription goes to
            // ObroriaApp, and disposing it stops the navigation saga.
            var subscriber = MethodTimer.Time("AppBootstrapper sagas.Subscribe", () => 
                sagas.Subscribe());

            StructuredLogger.Debug("Bootstrapped the application",
                StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown,
                StructuredLog.SLogCode.Unknown, "");

            // The subscription is passed on rather than disposed here, so the sagas keep running
            // for as long as ObroriaApp holds it.
            return new ObroriaApp(robotCoreApp, subscriber, robotCoreApp.Container);
        }
        

        /// <summary>
        /// Registers work that the navigator runs on transitions to ManageDurablePage, so the
        /// capability data that page needs is requested before it shows.
        /// </summary>
        public static void RegisterTransitionHandlers(Navigator navigator, Container container)
        {
            navigator.RegisterTransitionHandler<ManageDurablePage>(() =>
            {
                var deviceCaps = container.GetInstance<IThingCapabilitiesRepository>();
                var eventSink = container.GetInstance<IThingCapabilitiesEventSink>();
                var capabilitiesService = container.GetInstance<IThingCapabilitiesService>();

                // The test is for any key at all, not for a particular product. When the
                // repository is empty, a capabilities request goes out with the event sink as its
                // target. Once any product's capabilities are stored, no request is made,
                // whichever product the page is opened for.
                if (!deviceCaps.Capabilities.Keys.Any())
                {
                    capabilitiesService.RequestThingCapabilities(eventSink);
                }
            });
        }

        /// <summary>
        /// Builds the saga that turns store actions into navigation. ObserveActions yields (state,
        /// action) pairs, ObserveOn moves them to the main thread, Do runs the handler, and ToUnit
        /// maps the output to Unit for the Merge in Bootstrap. The handlers are separate if
        /// statements rather than an else chain, so each action is tested against every one of them
        /// in order and can match several, as BackTapped and DashReplenishmentConnectedSuccess do.
        /// </summary>
        private static IObservable<Unit> NavigationSaga(Container container)
        {
            var analyticsService = container.GetInstance<IAnalyticsService>();
            IAppConfiguration appConfiguration = container.GetInstance<IAppConfiguration>();

            var isDrsEnabled = false;

            // Shared by R5FinalizingComplete and AccountInformationSelected; it pushes the account
            // information page with animation.
            async Task NavigateToAccountInformation()
            {
                await App.Navigator.PushAsync(container.GetInstance<Obroria.Ui.Account.AccountInformationPage>(), true);
            }

            // Makes a new landing page the main page under the menu, replacing the current stack
            // rather than pushing onto it. It is used after sign-in, account creation, home, Alexa
            // done and device deletion, and by UseApp when no home Wi-Fi network is set.
            Task NavigateToLandingPage()
            {
                var landingPage = container.GetInstance<LandingPage>();
                return App.Navigator.SetMainPageWithMenu(container, landingPage);
            }

            // Air purifiers have their own schedule page; a null scheduleId adds a new schedule.
            async Task NavigateToEditSchedule(string thingName, string scheduleId)
            {
                Page page;
                // Each null-conditional step turns an unknown thing, or a thing without a product
                // type, into null, which never equals AirPurifier, so such a thingName falls
                // through to the robot EditSchedulePage.
                if (container.GetInstance<IThingsService>().GetThing(thingName)?.ProductType?.ProductFamily == ProductFamily.AirPurifier)
                {
                    var airPage = container.GetInstance<AirEditSchedulePage>();
                    airPage.ViewModel.Initialize(thingName, scheduleId);
                    page = airPage;
                }
                else
                {
                    var robotPage = container.GetInstance<EditSchedulePage>();
                    robotPage.ViewModel.Initialize(thingName, scheduleId);
                    page = robotPage;
                }

                await App.Navigator.PushAsync(page, true);
            }

            // Tells the store that loading is done. It is called after navigations that can follow
            // a loading screen, such as the terms, landing, sign-in and sign-up pages and the
            // pairing carousel.
            void DispatchLoadingComplete()
            {
                IAppStore appStore = container.GetInstance<IAppStore>();
                appStore.Dispatch(new LoadingComplete());
            }

            // Dispatches a MessageBanner action carrying the text, banner type, colour and
            // visibility; the error-alert handler uses it for alerts marked as banners.
            void ShowMessageBanner(string message, MessageBannerDataType messageType, Color bannerColor, bool bannerVisible)
            {
                IAppStore appStore = container.GetInstance<IAppStore>();
                appStore.Dispatch(new MessageBanner(message, messageType, bannerColor, bannerVisible));
            }

            // Dispatches UserExperienceReviewRequested(true); only the thumbs-up close handler
            // calls it.
            void RequestUserExperienceReview()
            {
                IAppStore appStore = container.GetInstance<IAppStore>();
                appStore.Dispatch(new UserExperienceReviewRequested(true));
            }

            async void GetProductDetails(bool forceRefresh)
            {
                try
                {
                    IProductService productDetailsService = container.GetInstance<IProductService>();
                    await productDetailsService.GetProductDetails(forceRefresh);
                }
                catch (Exception ex)
                {
                    StructuredLogger.Error($"Exception occurred in getting product details: {ex}",
                        StructuredLog.SLogProductFamily.Unknown, StructuredLog.SLogSubComponent.Unknown,
                        StructuredLog.SLogCode.Unknown, "");
                }
            }

            // Every action the store dispatches arrives here together with a state. Moving to the
            // main thread before Do matters because every handler touches Xamarin.Forms pages, and
            // those must be changed on the UI thread.
            return container.GetInstance<IAppStoreForSagas>()
                .ObserveActions()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Do(async tuple =>
                {
                    // The handler is an async lambda passed to Do, which takes a void-returning
                    // delegate, so Do does not wait for the awaits. The stream moves on to the
                    // next action at the first await, and the handlers of two actions can
                    // interleave. A return anywhere below ends the handling of the current action
                    // and skips every later test.
                    var (state, action) = tuple;

                    if (action is R5FinalizingComplete)
                    {
                        // After an R5 finishes finalizing, the account information page is pushed.
                        await NavigateToAccountInformation();
                    }

                    if (action is DashReplenishmentConnectedSuccess)
                    {
                        // The route is read from the state that came with the action. When Router
                        // is null, the comparison is false and nothing is popped.
                        if(state.Router?.CurrentRoute == typeof(DashReplenishmentSuccessPage))
                        {
                            await App.Navigator.PopAsync();
                        }
                            
                        var page = container.GetInstance<ManageDashReplenishmentSettingsPage>();
                    }

                    if (action is ToggleDashReplenishment)
                    {
                        IAppStore appStore = container.GetInstance<IAppStore>();
                        // True whenever the selected product's DashReplenishment status is
                        // anything other than Ready. With status Ready, or with IsFirstTime false,
                        // this action does nothing here.
                        bool isInitiallyEnabled = state.ThingsCapabilities[state.Devices.Selected].DashReplenishment != DashReplenishmentStatus.Ready;
                        bool isFirstTime = state.RobotSetUpProcess.IsFirstTime;

                        if (isInitiallyEnabled && isFirstTime)
                        {
                            // ConnectingToDashStarted goes out before the awaited setup, and
                            // ConnectingToDashFinished plus DashFirstTimeDone go out only after it
                            // returns, so the connecting state spans the whole setup. If
                            // SetupAsync throws, neither closing action is dispatched.
                            appStore.Dispatch(new ConnectingToDashStarted());
                            await _dashManager.SetupAsync();
                            appStore.Dispatch(new ConnectingToDashFinished());
                            appStore.Dispatch(new DashFirstTimeDone());

                            Xamarin.Forms.Page activePage = await App.Navigator.ActivePage();

                            // The success page is pushed only when it is not already the active
                            // page, so running this flow again does not stack two of them.
                            if (!(activePage is DashReplenishmentSuccessPage))
                            {
                                MethodTimer.Time("App Navigator Active Page Add", () =>
                                    App.Navigator.PushAsync(container.GetInstance<DashReplenishmentSuccessPage>(), true));
                            }
                        }
                    }

                    if (action is LandingPageDashNagSkipped)
                    {
                        IAppStore appStore = container.GetInstance<IAppStore>();
                        // Skipping the nag on the landing page marks the replenishment first-time
                        // step as done without running the setup.
                        appStore.Dispatch(new DashFirstTimeDone());
                    }

                    if (action is DashFactoryResetSuccess || action is DashFactoryResetNoEcho)
                    {
                        // Both reset outcomes, with or without the robot's echo, replace the main
                        // page with the robot pairing warranty page.
                        SetRobotPairingWarrantyPage();
                    }

                    if (action is DashFactoryResetComplete)
                    {
                        // When the reset completes, the current stack returns to its root.
                        await App.Navigator.PopToRootAsync();
                    }

                    if (action is UseApp)
                    {
                        IAppStore appStore = container.GetInstance<IAppStore>();
                        // True only when both the policy flag and the terms flag are false; if
                        // either one is true, the user goes on to the e-mail check. Example:
                        // DidAgreeToPolicy true and DidAcceptTermsAndConditions false gives false
                        // here.
                        bool userDidntAgree = state.User.DidAgreeToPolicy == false && state.User.DidAcceptTermsAndConditions == false;

                        if (userDidntAgree)
                        {
                            var page = container.GetInstance<TermsAndConditionsPage>();
                            await App.Navigator.PushModalAsync(page, true);
                        }
                        else if (state.User.Email == default)
                        {
                            // When the terms are handled but no e-mail is stored, the welcome page
                            // replaces the main page, without animation.
                            var page = container.GetInstance<Obroria.Views.WelcomePage>();
                            await App.Navigator.SetMainPage(page, false);
                        }
                        else
                        {
                            // This branch needs the terms handled and an e-mail present. The cloud
                            // pub/sub client authenticates with a token before any navigation, and
                            // the rest of this handler waits for that call to finish.
                            await container.GetInstance<IObroriaCloudPubSubClient>().AuthenticateWithToken();

                            if (state.RobotSetUpProcess.WifiNetwork == default)
                            {
                                // Without a home Wi-Fi network in the setup state, the landing
                                // page is the destination.
                                await NavigateToLandingPage();
                            }
                            else
                            {
                                // Otherwise the cloud things are loaded into the store between a
                                // started action and a finished action, the page stack is cleared,
                                // and, if no device is selected, the last selected one is
                                // restored.
                                appStore.Dispatch(new GettingObroriaSyncDevicesStarted());
                                IObroriaCloudThingService thingService = container.GetInstance<IObroriaCloudThingService>();
                                appStore.Dispatch(new AddObroriaSyncDevices(thingService.Things));
                                appStore.Dispatch(new GettingObroriaSyncDevicesFinished());
                                await App.Navigator.ClearPageStack();

                                if (state.Devices.Selected == default)
                                {
                                    // Selected is read from the state paired with UseApp, not from
                                    // the store after AddObroriaSyncDevices, and the remembered
                                    // device is used only when the service returns one.
                                    var lastSelectedGuid = container.GetInstance<ISelectedDeviceService>().GetLastSelectedDevice();

                                    if (lastSelectedGuid != null)
                                    {
                                        appStore.Dispatch(new SelectDevice((Guid)lastSelectedGuid));
                                        // After the remembered device is selected, the handler
                                        // waits, with 10_000 as the WaitForState limit, until the
                                        // Wi-Fi notification is WiFiEcho or Offline. The pop that
                                        // follows therefore comes after the device's first Wi-Fi
                                        // status.
                                        await appStore.WaitForState(appState => appState.Wifi.Notification is WiFiEcho || appState.Wifi.Notification is Offline, 10_000);
                                    }

                                    // The pop to the stack's root, with its cleanup, runs whether
                                    // or not a device was remembered.
                                    await PagePopper(App.Navigator);
                                }
                            }
                        }

                        // UseAppFinished goes out on every branch, after that branch's awaits have
                        // completed.
                        appStore.Dispatch(new UseAppFinished());
                    }

                    if (action is SkipSetupSelected)
                    {
                        // The menu becomes the main page, a debug product is added to the store,
                        // and the current stack is popped back to its root.
                        await App.Navigator.SetMainMenu();
                        ((IAppStore)container.GetInstance<IAppStoreForSagas>()).Dispatch(new AddDebugProduct());
                        await PagePopper(App.Navigator);
                    }

                    if (action is ConnectionSuccessfulTimerElapsed)
                    {
                        // Pops at most two pages. Example: a stack of the root plus two pages
                        // loses both and keeps the root; the root plus one page loses that one.
                        await PagePopper(App.Navigator, 2);
                        // The naming step is shown only when the navigator then reports a single
                        // navigation stack. NameRobotRequested("R5") goes out first, and
                        // NameRobotView, a view rather than a page, is wrapped in a new
                        // ContentPage and pushed without animation.
                        if (App.Navigator.NavigationStacks.Count == 1)
                        {
                            var nameRobotPage = container.GetInstance<Obroria.Ui.Provisioning.NameRobotView>();
                            container.GetInstance<IAppStore>().Dispatch(
                                new Obroria.Redux.Actions.Provisioning.NameRobotRequested("R5"));
                            await App.Navigator.PushAsync(new ContentPage { Content = nameRobotPage }, false);
                        }
                    }
                    

                    if (action is BackTapped backTapped)
                    {
                        // Handled takes the bool that the navigator's Pop returns. The route
                        // checks that follow read the state that came with the action.
                        backTapped.Handled = App.Navigator.Pop();

                        // On the find-details route and the bumper route, back leaves setup
                        // altogether: the stack is cleared and ShowPlugR5Page is dispatched.
                        if (state.Router.CurrentRoute == typeof(FindProductDetailsPage))
                        {
                            await App.Navigator.ClearPageStack();
                            container.GetInstance<IAppStore>().Dispatch(new ShowPlugR5Page());
                        }

                        // Leaving the V2 product page hides the message banner.
                        if (state.Router.CurrentRoute == typeof(ProductControlPageV2))
                        {
                            container.GetInstance<IAppStore>().Dispatch(new HideMessageBanner());
                        }

                        if (state.Router.CurrentRoute == typeof(R5BumperPage))
                        {
                            await App.Navigator.ClearPageStack();
                            container.GetInstance<IAppStore>().Dispatch(new ShowPlugR5Page());
                        }
                    }

                    if (action is BackTapped backTapped2)
                    {
                        // This second BackTapped block runs after the first for the same action,
                        // so it sees whatever page is on top once that pop has been made.
                        var currentPageG = App.Navigator.CurrentPage;

                        if (currentPageG != null)
                        {
                            // Matching is on the exact runtime type. For the six settings pages
                            // listed, one more page is popped; for R5BumperPage, the stack is
                            // cleared and ShowPlugR5Page is dispatched; any other page falls
                            // through and nothing is done.
                            switch (currentPageG.GetType())
                            {
                                case Type type when type == typeof(Obroria.Ui.DashReplenishment.ManageDashReplenishmentSettingsPage):
                                    await App.Navigator.PopAsync();
                                    break;
                                case Type type when type == typeof(Obroria.Ui.DashReplenishment.ManageDashReplenishmentPage):
                                    await App.Navigator.PopAsync();
                                    break;
                                case Type type when type == typeof(WarrantySettingsPage):
                                    await App.Navigator.PopAsync();
                                    break;
                                case Type type when type == typeof(ManageDurablePage):
                                    await App.Navigator.PopAsync();
                                    break;
                                case Type type when type == typeof(RemoveRobotPage):
                                    await App.Navigator.PopAsync();
                                    break;
                                case Type type when type == typeof(FactoryResetPage):
                                    await App.Navigator.PopAsync();
                                    break;
                                case Type type when type == typeof(R5BumperPage):
                                    await App.Navigator.ClearPageStack();
                                    container.GetInstance<IAppStore>().Dispatch(new ShowPlugR5Page());
                                    break;
                            }
                        }
                    }

                    // The settings sheet is a popup (it closes through the popup stack), set to the product it was asked for.
                    if (action is ShowDurableSettings showDurableSettings)
                    {
                        // The content view model is set to the thing before the push, so the popup
                        // opens showing that product; the cast requires PopupContent to be a
                        // DurableSettingsContentView.
                        var modal = container.GetInstance<DurableSettingsModal>();
                        ((DurableSettingsContentView)modal.PopupContent).ViewModel.Initialize(showDurableSettings.ThingName);
                        await App.Navigator.PushPopupAsync(modal, true);
                    }

                    // The fan panel is a popup: its apply and cancel close it through the popup stack.
                    if (action is ShowAirCareFanSettings showAirCareFanSettings)
                    {
                        // The fan power level from the action goes to the content view model, with
                        // the thing name, before the popup is shown.
                        var modal = container.GetInstance<Obroria.Ui.ProductControlV2.Products.Air.AirCareSettingsModal>();
                        ((Obroria.Ui.ProductControlV2.Products.Air.AircareSettingsContentView)modal.PopupContent).ViewModel.Initialize(showAirCareFanSettings.ThingName, showAirCareFanSettings.FanPowerLevel);
                        await App.Navigator.PushPopupAsync(modal, true);
                    }

                    if (action is ResetHealthTimerSucceeded)
                    {
                        // The top page is popped, and then the AirCare settings modal is pushed as
                        // a page, taking its place.
                        var page = container.GetInstance<Obroria.Ui.ProductControlV2.Products.Air.AirCareSettingsModal>();
                        await App.Navigator.PopAsync();
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is ShowCrosswaveMaintenanceModal)
                    {
                        if(state.Devices.Selected == default)
                        {
                            // Without a selected device there is no model to choose a page by, so
                            // this return ends the handling of the action.
                            return;
                        }

                        // SpinWave2 gets the multisurface maintenance page; every other model,
                        // CrossWaveX7 included, gets CrosswaveMaintenance, which is resolved by
                        // type.
                        ModelType modelType = state.ThingsCapabilities[state.Devices.Selected].ModelType;
                        var pageType = typeof(CrosswaveMaintenance);

                        if (modelType == ModelType.SpinWave2)
                        {
                            pageType = typeof(MultisurfaceMaintenance);
                        }

                        // The non-generic GetInstance returns object, so the result is cast to
                        // Page for the push.
                        var page = (Page)container.GetInstance(pageType);
                        await App.Navigator.PushAsync(page, true);
                    }

                    // A consumable tapped on the product's page opens its maintenance page, set to that product and
                    // consumable: a multisurface product's page for the models that have one, else the Crosswave page.
                    if(action is ShowMaintenanceInformation showMaintenanceInformation)
                    {
                        // Here CrossWaveX7 takes the multisurface page as well, and that page also
                        // receives the model type; the Crosswave page receives only the thing and
                        // the maintenance type. Initialize is awaited before the push in both
                        // branches.
                        if (showMaintenanceInformation.ModelType == ModelType.SpinWave2 || showMaintenanceInformation.ModelType == ModelType.CrossWaveX7)
                        {
                            var page = container.GetInstance<MultisurfaceMaintenance>();
                            await page.ViewModel.Initialize(showMaintenanceInformation.ThingName, showMaintenanceInformation.ModelType, showMaintenanceInformation.MaintenanceType);
                            await App.Navigator.PushAsync(page, true);
                        }
                        else
                        {
                            var page = container.GetInstance<CrosswaveMaintenance>();
                            await page.ViewModel.Initialize(showMaintenanceInformation.ThingName, showMaintenanceInformation.MaintenanceType);
                            await App.Navigator.PushAsync(page, true);
                        }
                    }

                    // Over a multisurface maintenance page, its consumable's information.
                    if (action is ShowMaintenanceTypeInformation showMaintenanceTypeInformation && App.Navigator.CurrentPage is MultisurfaceMaintenance)
                    {
                        // The content view model gets both the maintenance type and the model type
                        // before the modal is pushed onto the page stack.
                        var page = container.GetInstance<CrosswaveMaintenanceInformationModal>();
                        ((CrosswaveMaintenanceInformationContent)page.PopupContent).ViewModel.SetMaintenanceType(showMaintenanceTypeInformation.MaintenanceType, showMaintenanceTypeInformation.ModelType);
                        await App.Navigator.PushAsync(page, true);
                    }

                    // CurrentPage is read again after the block above may have pushed a page. The
                    // comparison is on exact types, so a page derived from CrosswaveMaintenance or
                    // VideoPlayerPage does not match.
                    if (action is ShowMaintenanceTypeInformation showConsumableInformation && (
                        (App.Navigator.CurrentPage?.GetType() == typeof(Obroria.Views.CrosswaveMaintenance)) ||
                        (App.Navigator.CurrentPage?.GetType() == typeof(Obroria.Ui.Landing.VideoPlayerPage))))
                    {
                        // The consumable modal gets the model type and the maintenance type's
                        // description string, not the enum value.
                        var consumablePage = container.GetInstance<ConsumableInformationModal>();
                        ((ConsumableInformationContent)consumablePage.PopupContent).ViewModel.Initialize(showConsumableInformation.ModelType, showConsumableInformation.MaintenanceType.GetDescription());
                        await App.Navigator.PushAsync(consumablePage, true);
                    }

                    // A robot's consumable: the reset modal for it.
                    if (action is Redux.Actions.ProductControl.Robot.ShowResetModal showRobotResetModal)
                    {
                        // The content view model takes the thing, the model, the consumable and
                        // the IsUsageLiquid flag from the action, and the modal is then pushed as
                        // a page.
                        var resetModal = container.GetInstance<ConsumableResetModal>();
                        ((ConsumableResetContent)resetModal.PopupContent).ViewModel.Initialize(showRobotResetModal.ThingName, showRobotResetModal.ModelType, showRobotResetModal.Consumable, showRobotResetModal.IsUsageLiquid);
                        await App.Navigator.PushAsync(resetModal, true);
                    }

                    if (action is ShowResetHealthPage)
                    {
                        // This push leaves the reset modal's content as resolved, with no
                        // Initialize call.
                        var showReportHealthPage = container.GetInstance<ConsumableResetModal>();
                        await App.Navigator.PushAsync(showReportHealthPage, true);
                    }

                    if (action is ResetCrosswaveFloorTypesPreferences)
                    {
                        // Pops to the root first, then chooses the maintenance page type by model,
                        // as for ShowCrosswaveMaintenanceModal, and asks the navigator for that
                        // page from its stack.
                        await App.Navigator.PopToRootAsync();

                        IAppStore appStore = container.GetInstance<IAppStore>();
                        // These reads index the store's current state, while the model type comes
                        // from the state paired with the action; both use the selected device as
                        // the key.
                        DeviceState deviceState = appStore.State.Devices.Items[appStore.State.Devices.Selected];
                        ModelType modelType = state.ThingsCapabilities[state.Devices.Selected].ModelType;
                        var pageType = typeof(CrosswaveMaintenance);

                        if (modelType == ModelType.SpinWave2)
                        {
                            pageType = typeof(MultisurfaceMaintenance);
                        }

                        await App.Navigator.GetPageFromStack(pageType);
                    }

                    if (action is ShowCleanCycle showCleanCycle)
                    {
                        // The clean cycle, floor types and selected floor type pages each have
                        // their view model initialized from the action before the animated push;
                        // the floor type pages are keyed by model number rather than by thing.
                        var page = container.GetInstance<CleanCyclePage>();
                        page.ViewModel.Initialize(showCleanCycle.ThingName);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is ShowFloorTypes showFloorTypes)
                    {
                        var page = container.GetInstance<FloorTypesPage>();
                        page.ViewModel.Initialize(showFloorTypes.ModelNumber);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is ShowSelectedFloorType showSelectedFloorType)
                    {
                        var page = container.GetInstance<FloorTypeSelectedPage>();
                        page.ViewModel.Initialize(showSelectedFloorType.FloorType.Name, showSelectedFloorType.ModelNumber);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is ShowResetModal showResetModal)
                    {
                        // The Crosswave reset modal is pushed as a page once its content view
                        // model has the maintenance type and the device.
                        var resetModal = container.GetInstance<CrosswaveResetModal>();
                        ((CrosswaveResetContent)resetModal.PopupContent).ViewModel.Initialize(showResetModal.MaintenanceType, showResetModal.CurrentDevice);
                        await App.Navigator.PushAsync(resetModal, true);
                    }

                    if (action is LandingPageSkipButtonSelected)
                    {
                        // When TryNavigateToRobot finds no selected device and returns false,
                        // PagePopper pops the current navigation page to its root and cleans it up
                        // instead.
                        if (!await TryNavigateToRobot(state, container))
                        {
                            await PagePopper(App.Navigator);
                        }
                    }

                    if (action is ResetStatisticsSucceeded)
                    {
                        // A statistics reset pushes the mapping history detail view.
                        await App.Navigator.PushAsync(container.GetInstance<Obroria.Ui.ProductControlV2.Products.Mapping.MappingHistoryDetailView>(), true);
                    }

                    if (action is OpenEditPage openEditPage)
                    {
                        // The edit page is initialized before the stack is popped to its root,
                        // then pushed onto that root, so it opens directly above the root.
                        var page = container.GetInstance<Obroria.Ui.ProductControlV2.Products.Mapping.MappingEditPage>();
                        page.ViewModel.Initialize(openEditPage.MapUpdateData, openEditPage.DockLocationData, openEditPage.RobotLocationData, openEditPage.AreaListData, openEditPage.MapId);
                        await App.Navigator.PopToRootAsync();
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is CloseEditPage closeEditPage)
                    {
                        // Closing the edit, targeted clean or history detail page pops a single
                        // page.
                        await App.Navigator.PopAsync();
                    }

                    if (action is OpenTargetedCleanPage openTargetedCleanPage)
                    {
                        // The targeted clean page is initialized with the same kinds of map data
                        // as the edit page, but it is pushed onto the current stack without
                        // popping first.
                        var page = container.GetInstance<Obroria.Ui.ProductControlV2.Products.Mapping.MappingTargetedCleanPage>();
                        page.ViewModel.Initialize(openTargetedCleanPage.MapUpdateData, openTargetedCleanPage.DockLocationData, openTargetedCleanPage.RobotLocationData, openTargetedCleanPage.AreaListData, openTargetedCleanPage.MapId);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is CloseTargetedCleanPage closeTargetedCleanPage)
                    {
                        await App.Navigator.PopAsync();
                    }

                    if (action is OpenHistoryDetailPage openHistoryDetailPage)
                    {
                        var page = container.GetInstance<Obroria.Ui.ProductControlV2.Products.Mapping.MappingHistoryDetailView>();
                        page.ViewModel.Initialize(openHistoryDetailPage.Day);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is CloseHistoryDetailPage closeHistoryDetailPage)
                    {
                        await App.Navigator.PopAsync();
                    }

                    if (action is ResetMaintenanceSucceeded)
                    {
                        // A successful maintenance reset returns the current stack to its root.
                        await App.Navigator.PopToRootAsync();
                    }

                    if (action is ShowErrorAlert showErrorAlert && showErrorAlert.IsBanner)
                    {
                        // Banner alerts go to the message banner as an active error in the alert's
                        // colour, with visibility set to true.
                        ShowMessageBanner(
                            showErrorAlert.FormattedString,
                            MessageBannerDataType.ActiveError,
                            showErrorAlert.BannerColor,
                            true);
                    }

                    // Any other alert opens the error popup, which shows what the reducer stored.
                    if (action is ShowErrorAlert showErrorAlertPopup && !showErrorAlertPopup.IsBanner)
                    {
                        await App.Navigator.PushPopupAsync(container.GetInstance<ErrorAlert>(), true);
                    }

                    if (action is CloseErrorAlert)
                    {
                        // Popping only when the popup stack has entries means a CloseErrorAlert
                        // with no popup open does nothing.
                        if (App.Navigator.PopupStack.Count > 0)
                        {
                            await App.Navigator.PopPopupAsync();
                        }
                    }

                    if (action is Redux.Actions.Menu.OpenProductControl openProductControl)
                    {
                        // OpenProductControl chooses and initializes the control page, then pushes
                        // it.
                        await OpenProductControl(openProductControl, container);
                    }

                    // A product registered on its own page is confirmed on the registered page.
                    if (action is ProductRegistrationSucceeded && App.Navigator.CurrentPage is RegisterProductPage)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<ProductRegisteredPage>(), true);
                    }
                    else if (action is ProductRegistrationSucceeded)
                    {
                        // Elsewhere the same action goes to the robot page when a device is
                        // selected, and otherwise back to the stack's root with cleanup.
                        if (!await TryNavigateToRobot(state, container))
                        {
                            await PagePopper(App.Navigator);
                        }
                    }

                    if (action is ShowSkipSetupPage)
                    {
                        // A debug product is added to the store before the skip setup page is made
                        // the route.
                        container.GetInstance<IAppStore>().Dispatch(new AddDebugProduct());
                        await TouchRouteAndMaybePopToRoot(typeof(SkipSetupPage));
                    }

                    if (action is ShowSetUpProductAlreadySetupPage && action is ShowSetUpProduct showSetUpProductPage)
                    {
                        // The action has to be of both types, and maybePop is ShouldPush negated.
                        // Example: with ShouldPush false, the stack pops to its root and
                        // SetUpProductPage is pushed unless the root already is one; with
                        // ShouldPush true, the page is only pushed.
                        await TouchRouteAndMaybePopToRoot(typeof(SetUpProductPage), showSetUpProductPage.ShouldPush == false);
                    }

                    if (action is ShowR5BumperPage showR5BumperPage)
                    {
                        // The top page is initialized only if it is an R5BumperPage; otherwise the
                        // as-cast gives null and the null-conditional skips the call.
                        await TouchRouteAndMaybePopToRoot(typeof(R5BumperPage));
                        (App.Navigator.CurrentPage as R5BumperPage)?.ViewModel.Initialize(showR5BumperPage.ModelType);
                    }

                    if (action is ShowFindProductDetailsPage showFindProductDetailsPage)
                    {
                        // The view model gets the manual-entry flag and the page itself gets the
                        // model type, each only when the top page is a FindProductDetailsPage.
                        await TouchRouteAndMaybePopToRoot(typeof(FindProductDetailsPage));
                        (App.Navigator.CurrentPage as FindProductDetailsPage)?.ViewModel.Initialize(showFindProductDetailsPage.IsInitializedFromManualEntry);
                        (App.Navigator.CurrentPage as FindProductDetailsPage)?.Initialize(showFindProductDetailsPage.ModelType);
                    }

                    if (action is OkFoundItSelected)
                    {
                        // First the stack pops to its root and the selection page is made sure to
                        // be on top; then SetUpProductPage is pushed above it unless it is already
                        // current.
                        await TouchRouteAndMaybePopToRoot(typeof(FindProductDetailsSelectionPage), maybePop: true);
                        await TouchRouteAndMaybePopToRoot(typeof(SetUpProductPage));
                    }

                    if (action is ContinueToManualEntryCommand || action is NavigateToEnterQRCodeManuallyPage)
                    {
                        // Either route to manual QR entry touches that page and then marks loading
                        // complete.
                        await TouchRouteAndMaybePopToRoot(typeof(QRCodeManualEntryPage));
                        DispatchLoadingComplete();
                    }

                    if (action is RobotAlreadySetUp)
                    {
                        // A robot that is already set up sends the user back to the QR scan page.
                        await TouchRouteAndMaybePopToRoot(typeof(ScanQRCodePage));
                    }

                    if (action is LineOfSight)
                    {
                        // The top page is replaced: it is popped, and then the turn-on page is
                        // pushed.
                        var page = container.GetInstance<TurnOnProductPage>();
                        await App.Navigator.PopAsync();
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is Connected)
                    {
                        // The selected device is read from the store's current state rather than
                        // from the state paired with the action.
                        IAppStore appStore = container.GetInstance<IAppStore>();

                        DeviceState deviceState = appStore.State.Devices.Items[appStore.State.Devices.Selected];
                        DeviceState userDeviceState = appStore.State.Devices.Items[appStore.State.Devices.UserSelected];

                        // Only during a first-time setup, and only when the selected device
                        // reports BaseStationConnect, does fetching capabilities start; any other
                        // Connected hides the offline banner.
                        if (deviceState.Firmware.PairingStatus == PairingStatus.BaseStationConnect &&
                            appStore.State.RobotSetUpProcess.IsFirstTime)
                        {
                            container.GetInstance<IAppStore>().Dispatch(new GettingCapabilities());
                        }
                        else
                        {
                            container.GetInstance<IAppStore>().Dispatch(new HideOfflineBanner());
                        }
                    }

                    if (action is FirmwareUpdateSucceeded)
                    {
                        IAppStore appStore = container.GetInstance<IAppStore>();
                        User user = appStore.State.User;

                        // Without an e-mail, the naming step replaces the top page. With one, the
                        // update ends on the robot page, or, if no device is selected, two pages
                        // back with the warranty page pushed on top.
                        if (user.Email == default)
                        {
                            var nameRobotPage = container.GetInstance<NameRobotView>();
                            container.GetInstance<IAppStore>().Dispatch(new Obroria.Redux.Actions.Provisioning.NameRobotRequested("R5"));

                            await App.Navigator.PopAsync();
                            await App.Navigator.PushAsync(new ContentPage { Content = nameRobotPage }, true);
                        }
                        else
                        {
                            if (!await TryNavigateToRobot(state, container))
                            {
                                // Example: from a stack of the root, page A and the updating page,
                                // two pops leave the root, and the warranty page is pushed onto
                                // it.
                                await PagePopper(App.Navigator, 2);
                                var robotPairingWarrantyPage = container.GetInstance<RobotPairingWarrantyPage>();
                                await App.Navigator.PushAsync(robotPairingWarrantyPage, true);
                            }
                        }
                    }

                    if (action is AlexaSaga.AlexaNameRequested || action is ConnectedDeviceWifiConnectSucceeded)
                    {
                        // A Wi-Fi connect success or an Alexa name request clears the stack and
                        // makes the Alexa teaser the main page.
                        await App.Navigator.ClearPageStack();
                        var page = container.GetInstance<AlexaTeaserPage>();
                        await App.Navigator.SetMainPage(page, true);
                    }

                    // Start-up and sign-in routes: signed out (or the session could not be refreshed),
                    // terms still to accept, signed in.
                    if (action is Redux.Actions.Initialization.InitializationAuthenticationRequired || action is Redux.Actions.Auth.LoggedOut
                        || action is Redux.Actions.Auth.AccessTokenRefreshFailed)
                    {
                        await App.Navigator.SetMainPage(container.GetInstance<Obroria.Views.WelcomePage>(), false);
                    }

                    // A new account that has not accepted the terms yet goes on to the landing page
                    // once they are accepted; a returning user goes through login again.
                    if (action is Redux.Actions.Initialization.InitializationPendingTermsAndConditionAcceptance || action is Redux.Actions.Auth.CreatedAccount { HasAcceptedTerms: false })
                    {
                        var page = container.GetInstance<TermsAndConditionsPage>();
                        page.ViewModel.IsTermsAndConditionsPendingAfterSignIn = true;
                        page.ViewModel.ShouldShowLandingPage = action is Redux.Actions.Auth.CreatedAccount;
                        await App.Navigator.SetMainPage(page, false);
                        DispatchLoadingComplete();
                    }

                    if (action is Redux.Actions.Initialization.LoginSuccess || action is Redux.Actions.Auth.CreatedAccount { HasAcceptedTerms: true }
                        || action is Redux.Actions.Menu.OpenHomePage || action is Redux.Actions.Alexa.DoneSelected || action is Redux.Actions.ConnectedDevices.DeleteDeviceSuccess)
                    {
                        // Both steps are awaited in order, so loading is marked complete only once
                        // the landing page is set.
                        await NavigateToLandingPage();
                        DispatchLoadingComplete();
                    }

                    if (action is Redux.Actions.WelcomePage.SignInSelected)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<SignInModalPage>(), true);
                        DispatchLoadingComplete();
                    }

                    if (action is Redux.Actions.WelcomePage.SignUpSelected)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<CreateAccountModalPage>(), true);
                        DispatchLoadingComplete();
                    }

                    if (action is Redux.Actions.SignInModalPage.ObroriaLoginSelected)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<SignInPage>(), true);
                    }

                    if (action is Redux.Actions.AccountModalPage.ObroriaCreateAccountSelected || action is Redux.Actions.AccountModalPage.SocialSignupSelected)
                    {
                        var page = container.GetInstance<TermsAndConditionsPage>();
                        // For an e-mail sign-up the as-cast gives null, so Initialize gets false
                        // and no provider; for a social sign-up it gets true and that sign-up's
                        // provider.
                        page.ViewModel.Initialize(action is Redux.Actions.AccountModalPage.SocialSignupSelected, (action as Redux.Actions.AccountModalPage.SocialSignupSelected)?.SocialAuthProvider);
                        await App.Navigator.PushAsync(page, true);
                    }

                    // A social sign-up signs in with the accepted terms; an e-mail sign-up fills in
                    // the account form next.
                    if (action is Redux.Actions.TermsAndConditions.TermsAgreeSelected termsAgreeSelected)
                    {
                        if (termsAgreeSelected.IsSocialLogin)
                        {
                            // Value on an empty nullable throws InvalidOperationException, so a
                            // social login action has to carry a provider for this dispatch to
                            // happen.
                            container.GetInstance<IAppStore>().Dispatch(new Redux.Actions.AccountModalPage.SocialLoginRequested(termsAgreeSelected.SocialAuthProvider.Value, termsAgreeSelected.AcceptedTermsId));
                        }
                        else
                        {
                            var page = container.GetInstance<CreateAccountPage>();
                            // The account form gets the chosen country and the accepted terms id,
                            // and loading is marked complete once the push is done.
                            page.ViewModel.Initialize(termsAgreeSelected.SelectedCountry, termsAgreeSelected.AcceptedTermsId);
                            await App.Navigator.PushAsync(page, true);
                            DispatchLoadingComplete();
                        }
                    }

                    if (action is Redux.Actions.TermsAndConditions.ShowEulaPage showEulaPage)
                    {
                        var page = container.GetInstance<EulaPage>();
                        // The EULA page gets its title token and text from the action before the
                        // push.
                        page.ViewModel.Initialize(showEulaPage.TitleToken, showEulaPage.EulaText);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is Redux.Actions.Users.ForgotPassword)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<ForgotPasswordPage>(), true);
                    }

                    if (action is Redux.Actions.Users.SendPasswordResetSuccess)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<ForgotPasswordModalPage>(), true);
                    }

                    // Menu selections replace the page under the menu.
                    if (action is Redux.Actions.Menu.OpenAccountPage)
                    {
                        await App.Navigator.SetMainPageWithMenu(container, container.GetInstance<AccountPage>());
                    }

                    if (action is Redux.Actions.Menu.OpenSupportPage)
                    {
                        await App.Navigator.SetMainPageWithMenu(container, container.GetInstance<SupportPage>());
                    }

                    // With a single product the support page for that model opens directly.
                    if (action is Redux.Actions.Menu.OpenSupportPageWithSingleModel)
                    {
                        await App.Navigator.SetMainPageWithMenu(container, container.GetInstance<SupportProductSelectedPage>());
                    }

                    if (action is Redux.Actions.AccountSettingsPage.AccountInformationSelected)
                    {
                        await NavigateToAccountInformation();
                    }

                    if (action is Redux.Actions.AccountSettingsPage.AccountPreferencesSelected)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<AccountPreferences>(), true);
                    }

                    if (action is Redux.Actions.AccountSettingsPage.DeleteAccountSelected)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<DeleteAccountPage>(), true);
                    }

                    if (action is Redux.Actions.AccountSettings.OpenChangePasswordPage)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<ChangePasswordPage>(), true);
                    }

                    if (action is Redux.Actions.Users.ChangePasswordSuccess || action is Redux.Actions.AccountSettings.ContactInfoSaved
                        || action is Redux.Actions.AccountSettings.SaveAccountPreferences)
                    {
                        // Saving a password, contact info or preferences closes the top page with
                        // a single pop.
                        await App.Navigator.PopAsync();
                    }

                    if (action is Redux.Actions.AccountSettingsPage.OpenAlexaTeaserPage)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<AlexaTeaserPage>(), true);
                    }

                    // The skill is linked: the success page names the product and, without a
                    // replenishment step to follow, offers Done.
                    if (action is Redux.Actions.Alexa.Connected alexaConnected)
                    {
                        var page = container.GetInstance<AlexaSuccessPage>();
                        page.ViewModel.ThingName = alexaConnected.ThingName;
                        page.ViewModel.ModelNumber = alexaConnected.ModelNumber;
                        // Example: PresentDrsNext true leaves NextButtonIsDoneButton false, so the
                        // button leads on; PresentDrsNext false makes it true.
                        page.ViewModel.NextButtonIsDoneButton = !alexaConnected.PresentDrsNext;
                        await App.Navigator.PushAsync(page, true);
                    }

                    // From the notification center popup the popup is closed first.
                    if (action is Redux.Actions.AccountSettingsPage.OpenNotificationPreferencesPage || action is OpenNotificationPreferences)
                    {
                        await App.Navigator.PopAllPopupAsync();
                        await App.Navigator.PushAsync(container.GetInstance<NotificationPreferencesPage>(), true);
                    }

                    if (action is Redux.Actions.NotificationCenter.OpenNotificationCenter)
                    {
                        // The notification center opens as a popup, and loading is marked complete
                        // after it is pushed.
                        await App.Navigator.PushPopupAsync(container.GetInstance<Obroria.Ui.NotificationCenter.NotificationCenterPopupPage>(), true);
                        DispatchLoadingComplete();
                    }

                    if (action is Redux.Actions.NotificationCenter.UpdateNotificationFailed)
                    {
                        await App.Navigator.PushPopupAsync(container.GetInstance<Obroria.Ui.NotificationCenter.NotificationCenterErrorPopup>(), true);
                    }

                    if (action is Redux.Actions.SupportProductSelectionPage.ProductSelectedFromList || action is Redux.Actions.RobotSettingsWarrantyPage.HelpAndSupportSelected)
                    {
                        // Picking a product from the support list and opening help from the
                        // warranty settings both lead to the same support page.
                        await App.Navigator.PushAsync(container.GetInstance<SupportProductSelectedPage>(), true);
                    }

                    if (action is AllVideosSelected)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<SupportProductVideosPage>(), true);
                    }

                    if (action is OpenVideo)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<VideoPlayerPage>(), true);
                    }

                    if (action is Redux.Actions.SupportProductSelectedPage.UserGuideSelected userGuideSelected)
                    {
                        var page = container.GetInstance<UserGuidePage>();
                        // The guide page gets its URL from the action before the push.
                        page.ViewModel.UserGuideUrl = userGuideSelected.UserGuideUrl;
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is Redux.Actions.SupportProductSelectionPage.ContactUsSelected || action is Redux.Actions.SupportProductSelectedPage.ContactUsSelected
                        || action is Redux.Actions.Pairing.NavigateToContactUsPage || action is ContactConsumerCare)
                    {
                        // Four different contact actions lead to the same contact page.
                        await App.Navigator.PushAsync(container.GetInstance<ContactUsPage>(), true);
                    }

                    if (action is Redux.Actions.ContactUsPage.EmailCustomerCareSelected)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<Obroria.Ui.Support.EmailSupportPage>(), true);
                    }

                    if (action is Redux.Actions.ContactUsPage.CallUsSelected callUsSelected)
                    {
                        // Only prompts through the call service with the phone number from the
                        // action; no page changes.
                        container.GetInstance<ICallConsumerCareService>().PromptUserToCallConsumerCare(callUsSelected.Phone);
                    }

                    if (action is Redux.Actions.ContactUsPage.CustomerCareFormSubmitted)
                    {
                        // Submitting the customer care form closes the top page with one pop.
                        await App.Navigator.PopAsync();
                    }

                    if (action is Redux.Actions.ContactUsPage.UploadDebugLogSelected)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<UploadDebugLogPage>(), true);
                    }

                    if (action is Redux.Actions.UploadDebugLogPage.DebugLogUploaded)
                    {
                        // The upload confirmation is shown as a popup, which its close action
                        // later pops.
                        await App.Navigator.PushPopupAsync(container.GetInstance<DebugLogUploadedPage>(), true);
                    }

                    // The product settings hub and the pages it opens, each for the product's thing.
                    if (action is Redux.Actions.ProductControlPage.ManageDurableSelected manageDurableSelected)
                    {
                        var page = container.GetInstance<ManageDurablePage>();
                        page.ViewModel.Initialize(manageDurableSelected.ThingName);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is Redux.Actions.RobotSettingsWarrantyPage.FirmwareSelected)
                    {
                        // The firmware page, like the Wi-Fi settings and replenishment management
                        // pages below, is pushed with no initialization from the action; the other
                        // settings pages receive the thing name first.
                        await App.Navigator.PushAsync(container.GetInstance<ProductFirmwarePage>(), true);
                    }

                    if (action is Redux.Actions.RobotSettingsWarrantyPage.RobotLanguageSelected robotLanguageSelected)
                    {
                        var page = container.GetInstance<RobotLanguagePage>();
                        page.ViewModel.Initialize(robotLanguageSelected.ThingName);
                        await App.Navigator.PushAsync(page, true);
                    }

                    // Once the robot takes the new language, its settings page follows the update.
                    if (action is Redux.Actions.RobotLanguagePage.LanguageUpdateStarted)
                    {
                        await App.Navigator.PopAsync();
                    }

                    if (action is Redux.Actions.RobotSettingsWarrantyPage.RemoveRobotSelected removeRobotSelected)
                    {
                        var page = container.GetInstance<RemoveRobotPage>();
                        page.ViewModel.Initialize(removeRobotSelected.ThingName);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is Redux.Actions.RobotSettingsWarrantyPage.FactoryResetSelected factoryResetSelected)
                    {
                        var page = container.GetInstance<FactoryResetPage>();
                        page.ViewModel.Initialize(factoryResetSelected.ThingName);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is Redux.Actions.RobotSettingsWarrantyPage.WarrantySelected warrantySelected)
                    {
                        var page = container.GetInstance<WarrantySettingsPage>();
                        page.ViewModel.Initialize(warrantySelected.ThingName);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is Redux.Actions.RobotSettingsWarrantyPage.WiFiSettingsSelected)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<WiFiSettingsPage>(), true);
                    }

                    if (action is Redux.Actions.RobotSettingsWarrantyPage.ReplenishmentManagementSelected)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<ReplenishmentManagementPage>(), true);
                    }

                    if (action is Redux.Actions.ManageDurablePage.ManageDashReplenishmentSelected manageDashReplenishmentSelected)
                    {
                        var page = container.GetInstance<ManageDashReplenishmentPage>();
                        page.ViewModel.Initialize(manageDashReplenishmentSelected.ThingName);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is Redux.Actions.ManageDashReplenishment.ManageSettingsSelected manageSettingsSelected)
                    {
                        var page = container.GetInstance<ManageDashReplenishmentSettingsPage>();
                        page.ViewModel.Initialize(manageSettingsSelected.ThingName);
                        await App.Navigator.PushAsync(page, true);
                    }

                    // Replenishment set up or turned off: back to the product's settings.
                    if (action is Redux.Actions.DashReplenishment.NextSelected || action is Redux.Actions.ManageDashReplenishment.Deregistered)
                    {
                        await App.Navigator.PopAsync();
                    }

                    if (action is Redux.Actions.ManageDurablePage.ChangeWiFiSuccess)
                    {
                        // A successful Wi-Fi change returns the current stack to its root.
                        await App.Navigator.PopToRootAsync();
                    }

                    if (action is AddSchedule addSchedule)
                    {
                        await NavigateToEditSchedule(addSchedule.ThingName, null);
                    }

                    if (action is EditSchedule editSchedule)
                    {
                        await NavigateToEditSchedule(editSchedule.ThingName, editSchedule.ScheduleId);
                    }

                    if (action is Redux.Actions.ProductControl.EditScheduleMapAreaPage editScheduleMapArea)
                    {
                        var page = container.GetInstance<Obroria.Ui.ProductControl.Scheduling.EditScheduleMapAreaPage>();
                        // The map area page gets the map, dock, robot and area data plus the
                        // schedule, its id and the model type.
                        page.ViewModel.Initialize(editScheduleMapArea.MapUpdateData, editScheduleMapArea.DockLocationData, editScheduleMapArea.RobotLocationData,
                            editScheduleMapArea.AreaListData, editScheduleMapArea.Schedule, editScheduleMapArea.ScheduleId, editScheduleMapArea.ModelType);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is ShowConfirmScheduleDeletion showConfirmScheduleDeletion)
                    {
                        var alert = container.GetInstance<DeleteScheduleAlertView>();
                        ((DeleteScheduleAlertContent)alert.PopupContent).ViewModel.Initialize(showConfirmScheduleDeletion.ThingName, showConfirmScheduleDeletion.ScheduleId);
                        // The deletion confirmation is a popup whose content view model carries
                        // the thing and the schedule id.
                        await App.Navigator.PushPopupAsync(alert, true);
                    }

                    // The confirmation and the schedule page both close.
                    if (action is ScheduleDeletionComplete)
                    {
                        await App.Navigator.PopAllPopupAsync();
                        await App.Navigator.PopAsync();
                    }

                    if (action is ShowScheduleAlert)
                    {
                        await App.Navigator.PushPopupAsync(container.GetInstance<ScheduleConflictAlertView>(), true);
                    }

                    if (action is Redux.Actions.Durable.StopButtonRequest stopButtonRequest)
                    {
                        // The stop modal's content view model gets the thing and the model type
                        // before the popup is pushed.
                        var modal = container.GetInstance<StopModalPage>();
                        ((StopModalContent)modal.PopupContent).ViewModel.Initialize(stopButtonRequest.ThingName, stopButtonRequest.ModelType);
                        await App.Navigator.PushPopupAsync(modal, true);
                    }

                    if (action is ShowFilterModal showFilterModal)
                    {
                        var modal = container.GetInstance<FilterInfoModalPage>();
                        ((FilterInfoModalContent)modal.PopupContent).ViewModel.Initialize(showFilterModal.ModelType);
                        await App.Navigator.PushPopupAsync(modal, true);
                    }

                    if (action is Redux.Actions.ProductControl.Robot.ShowConsumableInformationModal showConsumableInformationModal)
                    {
                        var modal = container.GetInstance<ConsumableInformationModal>();
                        ((ConsumableInformationContent)modal.PopupContent).ViewModel.Initialize(showConsumableInformationModal.ModelType, showConsumableInformationModal.UsageKey);
                        await App.Navigator.PushPopupAsync(modal, true);
                    }

                    if (action is Redux.Actions.ProductControlPage.ShowUserExperienceRequestModal)
                    {
                        await App.Navigator.PushPopupAsync(container.GetInstance<Obroria.Ui.ProductControlV2.UserExperiencePopup>(), true);
                    }

                    // Pairing: the product choice, the help and error popups, firmware and Wi-Fi steps.
                    if (action is Redux.Actions.TurnOnProductPage.ShowTurnOnProductPage showTurnOnProductPage)
                    {
                        var page = container.GetInstance<TurnOnProductPage>();
                        // The turn-on page is set to the selected model type before the push.
                        page.ViewModel.Initialize(showTurnOnProductPage.SelectedModelType);
                        await App.Navigator.PushAsync(page, true);
                    }

                    if (action is Redux.Actions.SetUpProductPage.SkipPairingSelected)
                    {
                        // Skipping pairing first asks for confirmation in a popup; the answers
                        // below close it.
                        await App.Navigator.PushPopupAsync(container.GetInstance<SkipSetupPage>(), true);
                    }

                    if (action is Redux.Actions.SkipSetupPage.YesImSureSelected)
                    {
                        // All popups are closed first, so none stays above the new main menu.
                        await App.Navigator.PopAllPopupAsync();
                        await App.Navigator.SetMainMenu();
                    }

                    if (action is Redux.Actions.SkipSetupPage.RegisterAProductSelected || action is Redux.Actions.RegisterProductPage.AddAnotherProductSelected)
                    {
                        await App.Navigator.PopAllPopupAsync();
                        await App.Navigator.PushAsync(container.GetInstance<RegisterProductPage>(), true);
                    }

                    if (action is Redux.Actions.RegisterProductPage.DoneSelected)
                    {
                        // DoneSelected pops the current stack to its root and runs the root's
                        // cleanup.
                        await PagePopper(App.Navigator);
                    }

                    // Pairing starts with the product's selection; once its details are found, the set-up page's
                    // Get started scans its QR code, and with that the pairing carousel starts.
                    if (action is Redux.Actions.SetUpProductPage.GetProductDetails)
                    {
                        // From the set-up page this goes to the QR scan page; from any other page
                        // it goes to the details selection page.
                        await TouchRouteAndMaybePopToRoot(App.Navigator.CurrentPage is SetUpProductPage ? typeof(ScanQRCodePage) : typeof(FindProductDetailsSelectionPage));
                    }

                    if (action is Redux.Actions.PairingWizard.Start)
                    {
                        // The pairing carousel is made the route, and then loading is marked
                        // complete.
                        await TouchRouteAndMaybePopToRoot(typeof(PairingCarouselPage));
                        DispatchLoadingComplete();
                    }

                    if (action is Redux.Actions.FinalizePairing.FinalizingFailed || action is Redux.Actions.FinalizePairing.ProductFailedToConnectToCloud)
                    {
                        // ProductFailedToConnectToCloud maps to its own error reason;
                        // FinalizingFailed maps to Unknown.
                        var alert = container.GetInstance<FinalizingErrorAlertView>();
                        ((FinalizingErrorAlertContent)alert.PopupContent).ViewModel.Initialize(action is Redux.Actions.FinalizePairing.ProductFailedToConnectToCloud
                            ? DeviceConnectionErrorReason.ProductFailedToConnectToCloud : DeviceConnectionErrorReason.Unknown);
                        await App.Navigator.PushPopupAsync(alert, true);
                    }

                    if (action is Redux.Actions.TurnOnRobotWifiInstructionPage.ShowPairingHelpModal)
                    {
                        await App.Navigator.PushPopupAsync(container.GetInstance<Obroria.Ui.Pairing.ConnectingHelp.ConnectingHelpModalPage>(), true);
                    }

                    if (action is CameraPermissionModal)
                    {
                        await App.Navigator.PushPopupAsync(container.GetInstance<Obroria.Ui.Pairing.QRCode.Alert.CameraPermissionAlertView>(), true);
                    }

                    if (action is NavigateToQRCodeScanningPage)
                    {
                        await TouchRouteAndMaybePopToRoot(typeof(ScanQRCodePage));
                    }

                    if (action is Redux.Actions.Firmware.ShowFirmwareUpdateNeededScreen)
                    {
                        await App.Navigator.PushAsync(container.GetInstance<FirmwareUpdateNeededPage>(), true);
                    }

                    if (action is Redux.Actions.FirmwareUpdateNeededPage.FirmwareUpdateSelected || action is Redux.Actions.Firmware.ShowUpdatingFirmwareScreenCommand)
                    {
                        // Either the update button or the firmware command pushes the updating
                        // page.
                        await App.Navigator.PushAsync(container.GetInstance<UpdatingFirmwareLoadingPage>(), true);
                    }

                    // A finished update closes its pages; the pairing carousel goes on from the robot's access point.
                    if (action is Redux.Actions.Firmware.UpdateFirmwareComplete)
                    {
                        // Example: with the root, page X, FirmwareUpdateNeededPage and
                        // UpdatingFirmwareLoadingPage on the stack, two pops stop at X; when
                        // neither page is on top, nothing is popped.
                        while (App.Navigator.CurrentPage is UpdatingFirmwareLoadingPage || App.Navigator.CurrentPage is FirmwareUpdateNeededPage)
                        {
                            await App.Navigator.PopAsync();
                        }
                    }

                    // A failed update shows the firmware error; once the user acknowledges it the
                    // update page closes.
                    if (action is Redux.Actions.Firmware.UpdateFirmwareFailed updateFirmwareFailed)
                    {
                        if (updateFirmwareFailed.Acknowledged)
                        {
                            await App.Navigator.PopAsync();
                        }
                        else
                        {
                            // Until the failure is acknowledged, the firmware error page's
                            // ShowErrorModal is awaited and nothing is popped.
                            await container.GetInstance<Obroria.Ui.ProductControl.Firmware.FirmwareErrorPage>().ShowErrorModal();
                        }
                    }

                    if (action is Redux.Actions.Firmware.WifiConnectionFailed wifiConnectionFailed)
                    {
                        // The alert's content view model gets the failure reason and the durable
                        // info before the popup is shown.
                        var alert = container.GetInstance<DeviceConnectionErrorAlertView>();
                        ((DeviceConnectionErrorAlertContent)alert.PopupContent).ViewModel.Initialize(wifiConnectionFailed.Reason, wifiConnectionFailed.DurableInfo);
                        await App.Navigator.PushPopupAsync(alert, true);
                    }

                    if (action is Redux.Actions.HomeWifiConnection.OtherNetworkSelected)
                    {
                        // The other-network and password pages open as modals, which is why
                        // PasswordEntered closes them with PopModalAsync and their close actions
                        // go through the modal-first pop below.
                        await App.Navigator.PushModalAsync(container.GetInstance<WifiOtherNetworkPage>(), true);
                    }

                    // A secured network asks for its password; the reducer keeps the network.
                    if (action is Redux.Actions.HomeWifiConnection.NetworkSelected)
                    {
                        await App.Navigator.PushModalAsync(container.GetInstance<WifiPasswordPage>(), true);
                    }

                    // With the home network's password entered, its page closes and the carousel finalizes.
                    if (action is Redux.Actions.HomeWifiConnection.PasswordEntered)
                    {
                        await App.Navigator.PopModalAsync();
                    }

                    // Named robot: the robot's page, else its registration.
                    if (action is Redux.Actions.Firmware.UpdateNameComplete || action is Redux.Actions.RobotPairingWarrantyPage.SkipRobotRegistrationSelected)
                    {
                        if (!await TryNavigateToRobot(state, container))
                        {
                            // Without a selected device the stack returns to its root. Only
                            // UpdateNameComplete then pushes the warranty page, so skipping
                            // registration stops at the root.
                            await PagePopper(App.Navigator);
                            if (action is Redux.Actions.Firmware.UpdateNameComplete)
                            {
                                await App.Navigator.PushAsync(container.GetInstance<RobotPairingWarrantyPage>(), true);
                            }
                        }
                    }

                    if (action is Redux.Actions.RobotSettingsWarrantyPage.ShowSuccessModal)
                    {
                        await App.Navigator.PushPopupAsync(container.GetInstance<Obroria.Ui.ProductControl.Warranty.WarrantySuccessModal.WarrantySuccessModalPage>(), true);
                    }

                    if (action is Redux.Actions.PairingWizard.ExitPairing)
                    {
                        // Leaving pairing pops a single page.
                        await App.Navigator.PopAsync();
                    }

                    // Pages, modals and their close or back buttons: the top modal closes, else the
                    // top page.
                    if (action is Redux.Actions.CloseModalSelected || action is Redux.Actions.AccountModalPage.CloseModalSelected
                        || action is Redux.Actions.UserExperienceRequest.CloseModalSelected
                        || action is Redux.Actions.ConnectedDevices.CloseSchedulePage || action is Redux.Actions.Users.CloseForgotPasswordModal || action is Redux.Actions.Alexa.BackSelected
                        || action is Redux.Actions.HomeWifiConnection.OtherNetworkCloseModal || action is Redux.Actions.HomeWifiConnection.PasswordPageCloseModal
                        || action is Redux.Actions.FirmwareUpdateNeededPage.FirmwareUpdateCanceled || action is Redux.Actions.Things.UpdateFirmwareCanceled)
                    {
                        // Example: with the Wi-Fi password modal open, the modal is popped and the
                        // pages beneath it stay; with no modal open, one page is popped.
                        await (App.Navigator.Navigation.ModalStack.Any() ? App.Navigator.PopModalAsync() : App.Navigator.PopAsync());
                    }

                    // A schedule saved on its map area page closes the schedule page below it too.
                    if (action is Redux.Actions.ConnectedDevices.CloseSchedulePage { Saved: true })
                    {
                        // Example: a saved close matches both this block and the one above, so two
                        // pops happen: first the modal or page on top, then the page below it.
                        await App.Navigator.PopAsync();
                    }

                    // Popups close themselves through these; the top popup, modal or page goes.
                    if (action is Redux.Actions.ProductControl.Consumables.CloseConsumableInformationModal || action is Redux.Actions.NotificationCenter.CloseErrorPopup || action is CloseFilterModal
                        || action is CloseMaintenanceTypeInformation || action is Redux.Actions.ConnectedDevices.CloseResetModal || action is CloseScheduleAlert || action is Redux.Actions.ConnectedDevices.CloseStopModal
                        || action is Redux.Actions.RobotSettingsWarrantyPage.CloseSuccessModal || action is Redux.Actions.UserExperiencePage.CloseUserExperienceRequestModalFeedbackSubmitted
                        || action is Redux.Actions.UserExperiencePage.CloseUserExperienceRequestModalThumbsUp || action is Redux.Actions.TurnOnRobotWifiInstructionPage.DismissPairingHelpModal
                        || action is CameraPermissionModalClose || action is Redux.Actions.SkipSetupPage.ConnectAProductSelected
                        || action is Redux.Actions.DebugLogUploadedPage.CloseModalSelected)
                    {
                        // Navigator.Pop is called without awaiting, and the bool it returns is
                        // dropped here.
                        App.Navigator.Pop();
                    }

                    // A happy user is asked for a review once the popup has closed.
                    if (action is Redux.Actions.UserExperiencePage.CloseUserExperienceRequestModalThumbsUp)
                    {
                        RequestUserExperienceReview();
                    }

                    if (action is DashReplenishmentConnectedSuccess dashConnectedSuccessAction)
                    {   
                        // This second handler runs after the one near the top for the same action,
                        // which may already have popped a success page. While the connection
                        // status is None or Connecting, it returns and does nothing more;
                        // otherwise it pops the top page and pushes a new success page.
                        if (state.Dash.ConnectedStatus == DashConnectedStatus.None
                            || state.Dash.ConnectedStatus == DashConnectedStatus.Connecting)
                        {
                            return;
                        }


                        await App.Navigator.PopAsync();
                        var page = container.GetInstance<Obroria.Ui.DashReplenishment.DashReplenishmentSuccessPage>();
                        await App.Navigator.PushAsync(page, true);
                    }
                })
                .ToUnit();
        }

        /// <summary>
        /// Pops one page at a time until only the root is left, so a stack with one page pops
        /// nothing. Then, if the root implements ICleanUppable, its CleanUp runs. Example: a stack
        /// of four pages takes three pops.
        /// </summary>
        private static async Task PagePopper(Xamarin.Forms.NavigationPage navigationPage)
        {
            while(navigationPage.Navigation.NavigationStack.Count > 1)
            {
                await navigationPage.PopAsync();
            }

            if(navigationPage.RootPage is ICleanUppable cleanUppable)
            {
                cleanUppable.CleanUp();
            }
        }

        /// <summary>
        /// Pops count pages off the current stack, one at a time, stopping at the root.
        /// </summary>
        private static async Task PagePopper(Navigator navigator, int count)
        {
            // Example: a count of 2 on a stack of the root and page A pops A and stops, because
            // only the root is left; a count of 0 pops nothing.
            for (var i = 0; i < count && navigator.Navigation.NavigationStack.Count > 1; i++)
            {
                await navigator.PopAsync();
            }
        }

        /// <summary>
        /// Uses the navigator's current navigation page, so the pop to root and the root's cleanup
        /// apply to whichever stack is current.
        /// </summary>
        private static Task PagePopper(Navigator navigator) => PagePopper(navigator.CurrentNavigationPage);

        /// <summary>
        /// Makes pageType the current route: with maybePop the stack is first popped to its root,
        /// then a new page of that type is pushed unless the top page already is one.
        /// </summary>
        private static async Task TouchRouteAndMaybePopToRoot(Type pageType, bool maybePop = false)
        {
            if (maybePop)
            {
                await App.Navigator.PopToRootAsync();
            }

            // The comparison is on exact type: with a SetUpProductPage already on top nothing is
            // pushed, while a page of a derived type does not count. The new page is resolved from
            // ObroriaApp.Current's container, not from the saga's container argument.
            if (App.Navigator.CurrentPage?.GetType() != pageType)
            {
                await App.Navigator.PushAsync((Page)ObroriaApp.Current.Container.GetInstance(pageType), true);
            }
        }

        /// <summary>
        /// After a dash factory reset the robot is registered again from the warranty page.
        /// </summary>
        private static void SetRobotPairingWarrantyPage()
        {
            var page = ObroriaApp.Current.Container.GetInstance<RobotPairingWarrantyPage>();
            // The call's result is not awaited, so this method returns while the main page is
            // still being replaced.
            App.Navigator.SetMainPage(page, true);
        }

        /// <summary>
        /// With a selected device the robot's page is the root of the stack, so this pops back to
        /// it. Without one there is no robot to show and false is returned.
        /// </summary>
        private static async Task<bool> TryNavigateToRobot(State state, Container container)
        {
            // With the default value for the selected device, nothing is popped.
            if (state.Devices.Selected == default)
            {
                return false;
            }

            await App.Navigator.PopToRootAsync();
            return true;
        }

        /// <summary>
        /// Opens the V2 or the older control page for the tapped product and hands it the
        /// product's details.
        /// </summary>
        private static async Task OpenProductControl(Redux.Actions.Menu.OpenProductControl action, Container container)
        {
            Page page;
            // The V2 page also receives the product family; the V1 page takes only the thing, the
            // base model number, the durable name and the model type.
            if (UsesProductControlV2(action.ProductFamily, action.ModelType))
            {
                var pageV2 = container.GetInstance<ProductControlPageV2>();
                pageV2.ViewModel.Initialize(action.DurableThingName, action.BaseModelNumber, action.DurableName, action.ModelType, action.ProductFamily);
                page = pageV2;
            }
            else
            {
                var pageV1 = container.GetInstance<ProductControlPage>();
                pageV1.ViewModel.Initialize(action.DurableThingName, action.BaseModelNumber, action.DurableName, action.ModelType);
                page = pageV1;
            }

            await App.Navigator.PushAsync(page, true);
        }

        internal static bool UsesProductControlV2(ProductFamily productFamily, ModelType modelType)
        {
            // True for every air purifier and for the CrossWaveX7 and SpinWave2 models, whatever
            // their family. Example: a robot of another model gives false and opens
            // ProductControlPage. The method is internal, so other code in the assembly can make
            // the same choice.
            return productFamily == ProductFamily.AirPurifier
                || modelType == ModelType.CrossWaveX7
                || modelType == ModelType.SpinWave2;
        }
    }
}
