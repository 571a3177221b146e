/*
 * Builds the application's dependency-injection container, starts its background sagas and returns
 * both inside a RobotCoreApp. The built-in registrations run first. An optional caller hook may
 * then add more. Only after that are the saga classes resolved, so every registration is in place
 * before the container's first resolve. Each saga's Build result is wrapped under a name, merged
 * into one observable and subscribed once, and that subscription travels with the container. A
 * single AppStore, built from the initial state and the reducer, is shared through two interfaces.
 * In testing mode the file-system registration and two sagas are left out.
 */
using Obroria.AppUpdate;
using Obroria.VeldeNex;
using Obroria.Essentials.Permissions.Core;
using Obroria.Essentials.Permissions.Location;
using Obroria.FileSystem;
using Obroria.Fake;
using Obroria.Internationalization;
using Obroria.Persistence;
using Obroria.Redux;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Api.Cdf;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Auth;
using Obroria.RobotCore.Content;
using Obroria.RobotCore.DashReplenishment;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Devices.Updaters;
using Obroria.RobotCore.Firmware;
using Obroria.RobotCore.History;
using Obroria.RobotCore.Internationalization;
using Obroria.RobotCore.Mapping;
using Obroria.RobotCore.Mqtt;
using Obroria.RobotCore.Mqtt.Translators;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.RobotCore.Pairing;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.Startup;
using Obroria.RobotCore.Support;
using Obroria.RobotCore.Time;
using Obroria.RobotCore.TermsAndConditions;
using Obroria.RobotCore.User;
using Obroria.RobotCore.Wizard;
using Obroria.Status;
using Obroria.Utils;
using System;
using MQTTnet;
using Obroria.Cache;
using System.Net.Http;
using Obroria.Encryption;
using Obroria.Mqtt;
using NLog.Targets;
using NLog;
using System.Reactive.Concurrency;
using SimpleInjector;
using SimpleInjector.Advanced;
using System.Reactive;
using System.Reactive.Linq;
using IContainer = SimpleInjector.Container;
using ContainerRegistration = SimpleInjector.Registration;
using AutoMapper;

using Obroria.Ui.ProductControlV2;
using StructuredLogging;
using CallConsumerCareService = Obroria.RobotCore.CallConsumerCareService;
using ICallConsumerCareService = Obroria.RobotCore.ICallConsumerCareService;
using DownloadService = Obroria.RobotCore.Api.Client.DownloadService;
using IDownloadService = Obroria.RobotCore.Api.Client.IDownloadService;

namespace Obroria.RobotCore
{
    public class RobotCoreAppBootstrapper
    {
        /// <summary>
        /// observeStateScheduler is passed unchanged to the AppStore, null included. isTesting
        /// drops the IFileSystemService registration and the Social Login and push-notification
        /// sagas. When moreContainerRegistration is given, it receives the container and can add
        /// registrations before anything is resolved.
        /// </summary>
        public static RobotCoreApp Bootstrap(IScheduler observeStateScheduler = null, bool isTesting = false, Action<IContainer> moreContainerRegistration = null)
        {
            StructuredLogger.Trace("Bootstrap the Robot Core application");

            var container = new IContainer();

            // MethodTimer.Time runs the lambda and hands back its result, as its later uses show.
            // Inside this block services are only registered, and nothing is resolved.
            MethodTimer.Time("RobotCoreAppBootstrapper DI registrations", () =>
            {
                // Replaces SimpleInjector's default constructor selection, which accepts only
                // types with a single public constructor, with a behavior built around this
                // container.
                container.Options.ConstructorResolutionBehavior = new MostResolvableParametersConstructorResolutionBehavior(container);
                // With auto-verification off, the first GetInstance does not verify the whole
                // registration graph. A broken registration therefore surfaces only when something
                // depending on it is resolved.
                container.Options.EnableAutoVerification = false;
                // Lets the container build concrete classes that were never registered, such as
                // the saga classes resolved further down, which no registration in this method
                // names.
                container.Options.ResolveUnregisteredConcreteTypes = true;
                // One store instance is registered under both IAppStore and IAppStoreForSagas, so
                // consumers of either interface read and dispatch against the same state.
                var store = new AppStore(State.Initial, Reducer.Reduce, observeStateScheduler);

                container.RegisterSingleton<IObroriaRobotApiClient, ObroriaRobotApiClient>();
                container.RegisterInstance<IAppStore>(store);
                container.RegisterInstance<IAppStoreForSagas>(store);
                container.RegisterSingleton<IBackgroundManager, BackgroundManager>();
                container.RegisterSingleton<IForegroundBackgroundMonitor, ForegroundBackgroundMonitor>();
                container.RegisterSingleton<ISagaBuilder, SagaBuilder>();
                container.RegisterSingleton<IClock, Clock>();
                container.RegisterSingleton<ITimerFactory, TimerFactory>();
                container.RegisterSingleton<IDateTimeCalculator, DateTimeCalculator>();
                container.RegisterSingleton<IUserGuideRepository, UserGuideRepository>();
                container.RegisterSingleton<ITermsAndConditionsRepository, TermsAndConditionsRepository>();
                container.RegisterSingleton<ICountryRepository, CountriesRepository>();
                container.RegisterSingleton<IThingCapabilitiesEventSink, ThingCapabilitiesRepository>();
                container.RegisterSingleton<IThingCapabilitiesRepository, ThingCapabilitiesRepository>();
                container.RegisterSingleton<IThingCapabilitiesService, ThingCapabilitiesService>();
                // Register without a lifestyle is transient: each resolve of IPairingService, and
                // each consumer that takes it, gets a new PairingService.
                // IPurchaseLocationsService below is registered the same way.
                container.Register<IPairingService, PairingService>();
                container.RegisterSingleton<IDashReplenishmentRegistrar, DashReplenishmentRegistrar>();
                container.RegisterSingleton<IReplenishableThingLoader, ReplenishableThingLoader>();
                container.RegisterSingleton<IReplenishableThingRepository, ReplenishableThingRepository>();
                container.RegisterSingleton<IProductController, ProductController>();
                container.RegisterSingleton<ICredentialsService, CredentialsService>();
                container.RegisterSingleton<IAuthenticationService, AuthenticationService>();
                container.RegisterSingleton<IStringProvider, StringProviderService>();
                container.RegisterSingleton<ITermsAndConditionsService, TermsAndConditionsService>();
                container.RegisterSingleton<IEmbeddedResourceService, EmbeddedResourceService>();
                container.RegisterSingleton<IUserGuideCacher, UserGuideCacher>();
                container.RegisterSingleton<ICallConsumerCareService, CallConsumerCareService>();
                container.RegisterSingleton<IHtmlFormattingService, HtmlFormattingService>();
                container.RegisterSingleton<IImageFileForModelNumber, ImageFileForModelNumber>();
                container.RegisterSingleton<IFirmwareService, FirmwareService>();
                container.RegisterSingleton<IDownloadService, DownloadService>();
                container.RegisterSingleton<IDebugLogUploader, DebugLogUploader>();
                container.RegisterSingleton<IStringNameForModelType, StringNameForModelType>();
                container.RegisterSingleton<IDeviceUpdater, DeviceUpdater>();
                container.RegisterSingleton<IAircareDeviceUpdater, AircareDeviceUpdater>();
                container.RegisterSingleton<IMappingDeviceUpdater, MappingDeviceUpdater>();
                container.RegisterSingleton<IFeatureStatusService, FeatureStatusService>();
                container.RegisterSingleton<ICountriesService, CountriesService>();
                container.RegisterSingleton<IAppVersionUpdateService, AppVersionUpdateService>();
                container.RegisterSingleton<IAppInitializationService, InitializationService>();
                container.RegisterSingleton<ILoginService, LoginService>();
                container.RegisterSingleton<IPushNotificationRegistrationService, PushNotificationRegistrationService>();
                container.RegisterSingleton<IPermissionsUtility, PermissionsUtility>();
                container.RegisterSingleton<ILocationPermissionService, LocationPermissionService>();

                // The delegate looks up the NLog target named "file" the first time FileTarget is
                // resolved, and the singleton lifestyle keeps that result. The as-cast yields null
                // when the target is missing or is not a FileTarget.
                container.Register(typeof(FileTarget), () => LogManager.Configuration.FindTargetByName("file") as FileTarget, Lifestyle.Singleton);

                // In testing, no IFileSystemService is registered here. Because it is an
                // interface, unregistered-type resolution cannot fill it. Tests must supply one
                // through moreContainerRegistration before UserGuideCacher or any other consumer
                // of it can be built.
                if (!isTesting)
                {
                    container.RegisterSingleton<IFileSystemService, FileSystemService>();
                }

                container.RegisterSingleton<IPairingLogService, PairingLogService>();

                container.RegisterSingleton<ICloudFirmwareUpdater, CloudFirmwareUpdater>();
                container.RegisterSingleton<IMappingService, MappingService>();

                // Transient, unlike the MQTT services around it: each resolve calls MQTTnet's
                // factory and gets a separate client, so each consumer that takes IMqttClient
                // holds its own.
                container.Register<IMqttClient>(() => new MqttClientFactory().CreateMqttClient());
                container.RegisterSingleton<ICryptoService, CryptoService>();
                container.RegisterSingleton<IObroriaMqttMessageReceiver, ObroriaMqttMessageReceiver>();
                container.RegisterSingleton<IObroriaMqttClient, ObroriaMqttClient>();
                container.RegisterSingleton<IMqttService, MqttService>();

                // IApiClient has no unconditional registration. ObroriaApiClient receives
                // ApiClient and ObroriaRobotApiClient receives RobotApiClient, each as a
                // singleton. Any other consumer of IApiClient finds no match.
                container.RegisterConditional<IApiClient, Obroria.RobotCore.Api.Client.ApiClient>(Lifestyle.Singleton, c => c.Consumer.ImplementationType == typeof(ObroriaApiClient));
                // Each predicate compares the consumer's implementation type with a different
                // class, so no single consumer can match both conditional registrations.
                container.RegisterConditional<IApiClient, RobotApiClient>(Lifestyle.Singleton, c => c.Consumer.ImplementationType == typeof(ObroriaRobotApiClient));

                container.RegisterSingleton<IObroriaApi, ObroriaApi>();
                container.RegisterSingleton<IObroriaApiClient, ObroriaApiClient>();
                container.RegisterSingleton<ICdfApiClient, CdfApiClient>();
                container.RegisterSingleton<IAmazonApi, AmazonApi>();
                container.RegisterSingleton<IMessageChannel, MessageChannel>();
                container.RegisterSingleton<ITranslator, MappingTranslator>();
                container.RegisterSingleton<ICache, Obroria.Cache.Cache>();
                container.RegisterSingleton<ILegacyTokenService, LegacyTokenService>();
                container.RegisterSingleton<IAuth0TokenService, Auth0TokenService>();

                container.RegisterSingleton<IProductService, ProductService>();
                container.RegisterSingleton<IProductRepository, ProductRepository>();
                container.RegisterSingleton<IProductApiRepository, ProductApiRepository>();
                container.RegisterSingleton<IDurableWifiConnectionService, DurableWifiConnectionService>();
                container.RegisterSingleton<IFileChecksumValidator, FileChecksumValidator>();
                container.RegisterSingleton<IXamarinFormsDevice, XamarinFormsDevice>();
                container.RegisterSingleton<IRandomGenerator, RandomGenerator>();
                container.RegisterSingleton<IThingsService, ThingsService>();
                container.RegisterSingleton<IThingsApiRepository, ThingsApiRepository>();
                container.RegisterSingleton<IThingsCacheRepository, ThingsCacheRepository>();
                container.RegisterSingleton<ICacheService, RealmCacheService>();
                // The delegate builds the mapper on first resolve and the singleton is reused
                // afterwards, so the AutoMapper configuration is created once per container.
                container.RegisterSingleton<IMapper>(() => new Mapper(ObroriaAutoMapperProvider.ObroriaMapperConfiguration()));
                container.RegisterSingleton<ISupportedLanguageRepository, SupportedLanguageRepository>();
                container.RegisterSingleton<IUserApiRepository, UserApiRepository>();
                container.RegisterSingleton<IUserCacheRepository, UserCacheRepository>();
                container.RegisterSingleton<IPhoneNumberService, PhoneNumberService>();
                container.RegisterSingleton<IUserService, UserService>();
                container.RegisterSingleton<ISupportedContactLanguageCacheRepository, SupportedContactLanguageCacheRepository>();
                container.RegisterSingleton<ISupportedContactLanguageService, SupportedContactLanguageService>();
                container.Register<IPurchaseLocationsService, PurchaseLocationsService>();
                container.RegisterSingleton<IProductCacheRepository, ProductCacheRepository>();

                container.RegisterSingleton<IProductHistoryService, ProductHistoryService>();
                container.RegisterSingleton<IDurableWizardService, DurableWizardService>();
                container.RegisterSingleton<IAppReviewService, AppReviewService>();
                container.RegisterSingleton<IDateRangeService, DateRangeService>();
            });

            // Runs after the built-in registrations and before the first GetInstance below.
            // SimpleInjector refuses registrations once the container has resolved a service. With
            // overriding left at its default, registering a service that is already registered
            // above throws.
            moreContainerRegistration?.Invoke(container);

            // Each saga class is resolved, its Build result is wrapped under the given name by
            // SagaHelpers.WrapSaga, and the results are combined. Resolving the first saga locks
            // the container against any further registration.
            var sagasRx = MethodTimer.Time("RobotCoreAppBootstrapper Observable.Merge", () =>
            {
                // Under isTesting, the Social Login and push-notification entries become
                // Observable.Empty. Because the condition is evaluated first, those sagas are
                // never resolved and their dependencies are never constructed. The final
                // Observable.Empty completes at once and adds nothing to the merge.
                var sagas = new[]
                {
                    MethodTimer.Time("WrapSaga: Log Out", ()=>SagaHelpers.WrapSaga("Log Out", container.GetInstance<LogOutSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Product History", ()=>SagaHelpers.WrapSaga("Product History", container.GetInstance<ProductHistorySaga>().Build())),
                    MethodTimer.Time("WrapSaga: Device updates", ()=>SagaHelpers.WrapSaga("Device updates", container.GetInstance<UpdateDeviceSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Delete device", ()=>SagaHelpers.WrapSaga("Delete device", container.GetInstance<DeleteDeviceSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Delete Schedule", ()=>SagaHelpers.WrapSaga("Delete Schedule", container.GetInstance<DeleteScheduleSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Create Account", ()=>SagaHelpers.WrapSaga("Create Account", container.GetInstance<CreateAccountSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Set Ssids", ()=>SagaHelpers.WrapSaga("Set Ssids", container.GetInstance<PairingSetSsidSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Send Token To Robot", ()=>SagaHelpers.WrapSaga("Send Token To Robot", container.GetInstance<PairingSendTokenSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Finalize Pairing", ()=>SagaHelpers.WrapSaga("Finalize Pairing", container.GetInstance<FinalizePairingSaga>().Build())),
                    isTesting? Observable.Empty<Unit>() : MethodTimer.Time("WrapSaga: Social Login", ()=>SagaHelpers.WrapSaga("Social Login", container.GetInstance<SocialLoginSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Auth0 Login", ()=>SagaHelpers.WrapSaga("Auth0 Login", container.GetInstance<Auth0LoginSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Firmware Update", ()=>SagaHelpers.WrapSaga("Firmware Update", container.GetInstance<FirmwareSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Replenishable Things", ()=>SagaHelpers.WrapSaga("Replenishable Things", container.GetInstance<ReplenishableThingsSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Forgot Password", ()=>SagaHelpers.WrapSaga("Forgot Password", container.GetInstance<ForgotPasswordSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Change Password", ()=>SagaHelpers.WrapSaga("Change Password", container.GetInstance<ChangePasswordSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Register Device", ()=>SagaHelpers.WrapSaga("Register Device", container.GetInstance<RegisterDeviceSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Get the product registration info", ()=>SagaHelpers.WrapSaga("Get the product registration info", container.GetInstance<GetProductRegistrationInfoSaga>().Build())),
                    isTesting? Observable.Empty<Unit>() : MethodTimer.Time("WrapSaga: Register for Push Notifications", ()=>SagaHelpers.WrapSaga("Register for Push Notifications", container.GetInstance<PushNotificationRegistrationSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Get timezones", ()=>SagaHelpers.WrapSaga("Get timezones", container.GetInstance<GetTimezonesSaga>().Build())),
                    MethodTimer.Time("WrapSaga: Connectivity Saga", ()=>SagaHelpers.WrapSaga("Connectivity Saga", container.GetInstance<ConnectivitySaga>().Build())),
                    Observable.Empty<Unit>(), // place-holder entry to facilitate having a comma after all the
                    // important sagas, so that adding a new one doesn't modify the line that used to be the last.
                };

                // Merge subscribes to nothing by itself. Once subscribed, it subscribes to every
                // saga observable and forwards all their items, and it terminates the whole merge
                // if any one of them errors.
                return Observable.Merge(sagas);
            }, true);

            // This single subscription is what activates the merged sagas. No onError handler is
            // passed, so an error that reaches this subscription is rethrown by Rx on the thread
            // that raised it.
            var sagaDisposable = MethodTimer.Time("RobotCoreAppBootstrapper sagas.Subscribe", () => sagasRx.Subscribe());

            // The container and the saga subscription are handed over together. Disposing
            // sagaDisposable ends the merged subscription and, with it, each saga's inner
            // subscription.
            return MethodTimer.Time("new RobotCoreApp", () => new RobotCoreApp(container, sagaDisposable));
        }

        /// <summary>
        /// Fills a fake cloud with three users, five devices and the ownership links between them.
        /// Then, when the credentials service holds both stored auth info and an email, it copies
        /// those tokens onto that user in the fake cloud.
        /// </summary>
        static void SeedDevelopmentApi(ObroriaCloud obroriaCloud, ICredentialsService credentialsService)
        {
            obroriaCloud.AddUser("alpha@one.example", "abc123");
            obroriaCloud.AddUser("beta@two.example", "asdfasdf");
            obroriaCloud.AddUser("gamma@three.example", "12345678");

            // Devices are added by id and name, and the ids are the keys that
            // AssociatedDeviceWithUser uses below.
            obroriaCloud.AddDevice("1234", "Ghost");
            obroriaCloud.AddDevice("1111", "Direwolf");
            obroriaCloud.AddDevice("5678", "Needle");
            obroriaCloud.AddDevice("4321", "Nymeria");
            obroriaCloud.AddDevice("8765", "Rose");

            // make sure the seeded users own devices
            obroriaCloud.AssociatedDeviceWithUser("alpha@one.example", "1234");
            // After these five links the first user owns two devices, the second two and the third
            // one, and each of the five devices belongs to exactly one user.
            obroriaCloud.AssociatedDeviceWithUser("alpha@one.example", "1111");
            obroriaCloud.AssociatedDeviceWithUser("beta@two.example", "5678");
            obroriaCloud.AssociatedDeviceWithUser("beta@two.example", "4321");
            obroriaCloud.AssociatedDeviceWithUser("gamma@three.example", "8765");

            // allow developer to log in using the account they used last time
            var authInfo = credentialsService.GetAuthInfo();
            var email = credentialsService.GetEmail();
            // Both optional values must hold a value. With either missing, the fake cloud keeps
            // only its seeded state and no tokens are copied.
            if (authInfo.IsSome && email.IsSome)
            {
                // Copies the access, refresh and identity tokens and their expiry unchanged, keyed
                // by the stored email.
                obroriaCloud.UpdateUserAccessToken(email.Value, authInfo.Value.AccessToken, authInfo.Value.RefreshToken,
                    authInfo.Value.IdentityToken, authInfo.Value.ExpiresAt);
            }
        }
    }
}
