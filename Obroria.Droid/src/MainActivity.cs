/*
 * Hosts the Xamarin.Forms application on Android. OnCreate sets up logging, renderer flags and
 * layouts, then initializes the plugins in a fixed order and builds the shared App. It hands the
 * App a list of container registrations before loading it: interface-to-implementation pairs,
 * followed by the activity itself and an Auth0 client. After loading, it checks Play Services,
 * creates the notification channel, stores the push token and starts the ACPCore SDK, whose
 * completion callback applies the app ID. The lifecycle overrides pass resume and pause to ACPCore
 * and permission results to both permission plugins, and OnDestroy shuts the App down only when
 * the activity is finishing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.App;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Auth0.OidcClient;
using Obroria.VeldeNex;
using Obroria.Droid.Analytics;
using Obroria.Droid.Interfaces;
using Obroria.Droid.Internationalization;
using Obroria.Droid.Networking;
using Obroria.Droid.Utils;
using Obroria.Fake;
using Obroria.Internationalization;
using Obroria.IoTDevice;
using Obroria.Notifications;
using Obroria.Persistence;
using Obroria.RobotCore;
using Obroria.RobotCore.Auth;
using Obroria.RobotCore.DashReplenishment;
using Obroria.RobotCore.Networking;
using Obroria.RobotCore.Pairing;
using Obroria.Utils;
using Com.Adobe.Marketing.Mobile;
using Firebase.Iid;
using MR.Gestures.Android;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using IPlatformService = Obroria.Utils.IPlatformService;
using NLogConfig = Obroria.Utils.NLogConfig;
using MethodTimer = Obroria.Utils.MethodTimer;
using Settings = Obroria.Utils.Settings;
using XamarinFormsClient.Droid.UI;
using Obroria.IoTDevice.Utils;
using static StructuredLogging.StructuredLogger;
using Log = Android.Util.Log;
using AndroidConfiguration = Android.Content.Res.Configuration;

namespace Obroria.Droid
{
    /// <summary>
    /// Portrait only, with a single instance. Orientation and ScreenSize are listed as handled
    /// changes, so those changes do not recreate the activity or rerun OnCreate. The intent filter
    /// lets https links under the given host and path prefix open this activity, and AutoVerify
    /// asks the OS to verify the app link.
    /// </summary>
    [Activity(Theme = "@style/MainTheme",
        MainLauncher = false,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait,
        LaunchMode = LaunchMode.SingleInstance,
        Exported = true)]
    [IntentFilter(
        new[] { "android.intent.action.VIEW" },
        Categories = new[] { "android.intent.category.BROWSABLE", "android.intent.category.DEFAULT" },
        DataScheme = "https",
        DataHost = "deeplink-sandbox.example",
        DataPathPrefix = "/app",
        AutoVerify = true)]
    public class
        MainActivity : FormsAppCompatActivity
    {
        // Tag passed to Android Log when OnCreate dumps the launch intent's extras.
        private const string TAG = "MainActivity";

        // Null until OnCreate runs "new App()". After that it is bootstrapped and loaded there,
        // and OnDestroy uses it to shut the app down.
        private App _app;

        // Set by a field initializer, so it exists before OnCreate needs it for logging, Auth0
        // options and the ACPCore callback. The container registration below names the
        // AppConfiguration type rather than this instance.
        IAppConfiguration _appConfiguration = new Interfaces.AppConfiguration();

        // The order matters here: logging first so later steps can log, then static Forms
        // settings, the base call, plugin setup, App construction, registration and loading, and
        // the analytics SDK last.
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // initialize logging
            NLogConfig.InitializeLocalLogging(_appConfiguration);

            // Flags must be set before Forms.Init further down, or the experimental CarouselView,
            // Brush and Shapes features stay disabled.
            Forms.SetFlags("CarouselView_Experimental", "Brush_Experimental", "Shapes_Experimental");

            /*
             * Tab Layout Icon Colors are based on the following algorithm
             * Xamarin.Forms.Platform.Android
             * FormsAppCompatActivity.cs
             * line 749
             */
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.PetParentTabLayout;
            // Both layout resources are static fields read by the base activity, so they are
            // assigned before base.OnCreate runs.
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.PetParentToolbarLayout;

            // MethodTimer.Time wraps each startup step so its duration is measured under the given
            // label.
            MethodTimer.Time("base.OnCreate", () => base.OnCreate(savedInstanceState));

            // Registers this activity with the current-activity plugin right after the base call,
            // so plugins that look up the current activity can find it.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);

            MethodTimer.Time("Forms.Init", () => { Forms.Init(this, savedInstanceState); });

            MethodTimer.Time("FFImageLoading.Init",
                () => { FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true); });

            // Popup support must be initialized here because OnBackPressed routes every back press
            // through the popup plugin.
            MethodTimer.Time("Rg.Plugins.Popup.Init", () => { Rg.Plugins.Popup.Popup.Init(this, savedInstanceState); });

            MethodTimer.Time("Xamarin.Essentials.Init",
                () => { Xamarin.Essentials.Platform.Init(this, savedInstanceState); });

            // The App is constructed only after Forms and the plugins are initialized, since its
            // pages rely on them.
            MethodTimer.Time("new App()", () => { _app = new App(); });

            MR.Gestures.Android.Settings.LicenseKey = "YOUR-MR-GESTURES-LICENSE-KEY";


            // This instance exists only for the debug line below and is separate from the
            // IDeviceInfo singleton that the container creates.
            Utils.DeviceInfo deviceInfo = new Utils.DeviceInfo();
            Debug("Mobile device info: " + deviceInfo.PhoneModel + " " + deviceInfo.Os + " version " +
                   deviceInfo.OsVersion);

            // Each holder becomes one container Register call in BootstrapApp. Every entry is a
            // singleton except IPlatformService, which is transient and so yields a new instance
            // on each resolve.
            IEnumerable<RegistrationTypeHolder> interfacesToConcreteTypes =
                new List<RegistrationTypeHolder>()
                {
                    new RegistrationTypeHolder()
                    {
                        // Chosen by API level. SdkInt > P means API 29 and later get
                        // ConnectivityService. Android 9 (API 28) and older get
                        // DeprecatedConnectivityService.
                        InterfaceType = typeof(IConnectivityService),
                        ConcreteType = Build.VERSION.SdkInt > BuildVersionCodes.P
                            ? typeof(Interfaces.ConnectivityService)
                            : typeof(Interfaces.DeprecatedConnectivityService),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(ICultureService),
                        ConcreteType = typeof(CultureService),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(ICustomBrowser),
                        ConcreteType = typeof(ChromeCustomTabsBrowser),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(DateUtilsInterface),
                        ConcreteType = typeof(CustomDateUtils),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IPermissionService),
                        ConcreteType = typeof(PermissionService),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(ISecureStorage),
                        ConcreteType = typeof(Storage.SecureStorage),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IAlexaSkillConnector),
                        ConcreteType = typeof(AlexaSkillConnector),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IHttpMessageHandlerFactory),
                        ConcreteType = typeof(HttpMessageHandlerFactory),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IAppVersion),
                        ConcreteType = typeof(Interfaces.AppVersion),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IAppConfiguration),
                        ConcreteType = typeof(Interfaces.AppConfiguration),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IAppDelegateHelper),
                        ConcreteType = typeof(Utils.AppDelegateHelper),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(ITimezoneService),
                        ConcreteType = typeof(Utils.TimezoneService),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IDeviceInfo),
                        ConcreteType = typeof(Utils.DeviceInfo),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IDashReplenishmentAuthorizer),
                        ConcreteType = typeof(DashReplenishmentAuthorizer),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IDashReplenishmentManager),
                        ConcreteType = typeof(DashReplenishmentManager),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IHttpServer),
                        ConcreteType = typeof(Fake.HttpServer),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(INotificationCenterService),
                        ConcreteType = typeof(NotificationCenterService),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(INetworkScanner),
                        ConcreteType = typeof(Utils.NetworkScanner),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IDeviceSleepMode),
                        ConcreteType = typeof(Utils.DeviceSleepMode),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IBackgroundableHttpClient),
                        ConcreteType = typeof(Interfaces.BackgroundableHttpClient),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder()
                    {
                        InterfaceType = typeof(IPlatformService),
                        ConcreteType = typeof(PlatformService),
                        Scope = SimpleInjector.Lifestyle.Transient
                    },
                    new RegistrationTypeHolder() {
                        InterfaceType = typeof(IAnalyticsService),
                        ConcreteType = typeof(Analytics.AnalyticsService),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    new RegistrationTypeHolder() {
                        InterfaceType = typeof(IImageHelper),
                        ConcreteType = typeof(Utils.ImageHelper),
                        Scope = SimpleInjector.Lifestyle.Singleton
                    },
                    
                };
            
            
            // Pins the font scale before the App is bootstrapped and loaded, so pages are laid out
            // with the fixed scale.
            initFontScale();
            // BootstrapApp receives a list of actions: one Register action per holder, then one
            // appended action that registers instances. The type registrations therefore come
            // before the instance registrations.
            _app.BootstrapApp(
                interfacesToConcreteTypes.Select(r => (Action<SimpleInjector.Container>)((c) =>{
                        // Each lambda captures its own holder r, so every action registers its own
                        // interface, implementation and lifestyle.
                        c.Register(r.InterfaceType, r.ConcreteType, r.Scope);
                    })).Append((c) =>
                {
                    // singleton
                    c.RegisterInstance<Android.App.Activity>(this);
                    // The same activity object is registered under both types, so code can inject
                    // either Activity or FormsAppCompatActivity and get this instance.
                    c.RegisterInstance<FormsAppCompatActivity>(this);

                    // The Auth0 client takes its domain and client ID from configuration. The
                    // offline_access scope asks the OIDC server for a refresh token. The
                    // BackchannelHandler is handed to the client and not disposed here, which is
                    // why the CA2000 warning is suppressed.
                    c.RegisterInstance<IAuth0Client>(new Auth0Client(new Auth0ClientOptions()
                    {
                        Domain = _appConfiguration.Auth0Domain(),
                        ClientId = _appConfiguration.Auth0ClientId(),
                        Scope = "openid profile mobileDALROREL offline_access",
                        LoggerFactory = new Auth0LoggerFactory(),
                        BackchannelHandler = new BackchannelHandler
                        {
#pragma warning disable CA2000 // Dispose objects before losing scope
                        },
#pragma warning restore CA2000 // Dispose objects before losing scope
                    }));
                }).ToList()
                , _appConfiguration
            );
            
            // Extras is null when the activity starts without extras, and then nothing is logged.
            if (Intent.Extras != null)
            {
                foreach (var key in Intent.Extras.KeySet())
                {
                    // Bundle.GetString returns null for a key whose value is not a string, so such
                    // entries log an empty value.
                    var value = Intent.Extras.GetString(key);
                    Log.Debug(TAG, "Key: {0} Value: {1}", key, value);
                }
            }
            
            // The result is ignored. On an unsupported device the method calls Finish, but
            // OnCreate still runs to the end.
            IsPlayServicesAvailable();
            CreateNotificationChannel();
            // The token is stored only when a Firebase instance exists.
            if (FirebaseInstanceId.Instance != null)
                Settings.PushNotificationToken = FirebaseInstanceId.Instance.Token;

            // Loaded after BootstrapApp so that the container registrations are in place when the
            // App starts.
            LoadApplication(_app);
            
            // Marketing Cloud Initialization
            ACPCore.SetWrapperType(WrapperType.Xamarin);
            // Limits SDK logging to errors.
            ACPCore.LogLevel = LoggingMode.Error;
            // The Application must be set before the extensions are registered and Start is
            // called.
            ACPCore.Application = Application;
            ACPIdentity.RegisterExtension();

            // Lifecycle and Analytics extensions are registered before Start, so they are part of
            // the started SDK.
            ACPLifecycle.RegisterExtension();
            ACPAnalytics.RegisterExtension();
            // The callback keeps the configuration so it can read the app ID once start has
            // completed.
            var cscc = new CoreStartCompletionCallback(_appConfiguration);
            ACPCore.Start(cscc);
        }

        // Derives from Java.Lang.Object so the SDK can hold and invoke it from Java. Call runs
        // when ACPCore.Start completes and ignores its argument.
        private class CoreStartCompletionCallback : Java.Lang.Object, IAdobeCallback
        {
            private IAppConfiguration _appConfiguration;
            public CoreStartCompletionCallback(IAppConfiguration appConfiguration)
            {
                _appConfiguration = appConfiguration;
            }

            public void Call(Java.Lang.Object callback)
            {
                // The app ID is configured only after start completes, which ties configuration to
                // a started core.
                ACPCore.ConfigureWithAppID(_appConfiguration.GetAdobeAnalyticsFileID());
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Permission[] grantResults)
        {
            // Permission results go to Xamarin.Essentials and Plugin.Permissions, then to the base
            // activity, so that each one can complete its own pending permission requests.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            global::Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode,
                permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnResume()
        {
            base.OnResume();

            ActivityMediator.Instance.Cancel();

            // The Application is reassigned on every resume before LifecycleStart. LifecycleStart
            // is paired with LifecyclePause in OnPause, and null means no extra context data is
            // sent.
            ACPCore.Application = Application;
            ACPCore.LifecycleStart(null);
        }

        protected override void OnPause()
        {
            base.OnPause();
            ACPCore.LifecyclePause();
        }

        protected override void OnDestroy()
        {
            Trace("In OnDestroy()...");
            // IsFinishing is false when the system destroys the activity without it finishing. The
            // App is shut down only on a real finish.
            if (IsFinishing)
            {
                Trace("Shutting down app");
                _app.Shutdown();
            }
            base.OnDestroy();
        }

        // Returns true only when Play Services reports Success. For example, a user-resolvable
        // error logs the error string and returns false with the activity still open, while any
        // other failure logs a fatal message, finishes the activity and returns false.
        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    Error(GoogleApiAvailability.Instance.GetErrorString(resultCode));
                else
                {
                    Fatal("This device is not supported");
                    Finish();
                }
                return false;
            }
            else
            {
                Trace("Google Play Services is available.");
                return true;
            }
        }

        void CreateNotificationChannel()
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
            {
                // Notification channels are new in API 26 (and not a part of the
                // support library). There is no need to create a notification
                // channel on older versions of Android.
                return;
            }

            // The channel ID is what notifications must name to use this channel. Creating a
            // channel whose ID already exists does not add a second channel, so running this on
            // every OnCreate is harmless.
            var channel = new NotificationChannel("obroria_notification_channel", "Obroria Notfications",
                NotificationImportance.Default)
            {
                Description = "Obroria notifications appear in this channel."
            };

            var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }
        public override void OnBackPressed()
        {
            // The popup plugin handles the back press when a popup is open. Otherwise it invokes
            // this callback, and the base back behaviour runs.
            Rg.Plugins.Popup.Popup.SendBackPressed(() =>
            {
                base.OnBackPressed();
            });
        }

        /*
         * OS changes Font Scale if the size of a button needs to be incresed
         *(enabling Accessibility Font Size to set to large)
         *to fix UI issues with altered styles when having disproportionately small buttons on the page
         */
        private void initFontScale()
        {
            // Forces text to ignore the user's system font size so that styled buttons keep their
            // proportions.
            var res = this.Resources;
            AndroidConfiguration configuration = res.Configuration;
            // Edits the Configuration object obtained from Resources, setting the font scale to 1
            // in place.
            configuration.FontScale = 1;
            DisplayMetrics metrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(metrics);
            // With a font scale of 1, ScaledDensity equals Density. For example, a Density of 2.75
            // gives a ScaledDensity of 2.75, so sp units render the same as dp.
            metrics.ScaledDensity = configuration.FontScale * metrics.Density;
            BaseContext.ApplicationContext.CreateConfigurationContext(configuration);
            // Copies the adjusted metrics into the base context's resources, so text sized in sp
            // uses the pinned ScaledDensity.
            BaseContext.Resources.DisplayMetrics.SetTo(metrics);
        }
    }

}
