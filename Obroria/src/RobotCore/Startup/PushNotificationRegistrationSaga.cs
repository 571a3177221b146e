/*
 * Registers the device's push notification token with the API at two moments: whenever the app
 * delegate emits a notification token, and after each CreatedAccount action seen on the store.
 * Both paths call Register, which sends the platform name and the token kept in Settings. Only
 * after the API reports success does it write that token into the cache. Registration errors are
 * logged and never reach the observables.
 */
using Obroria.VeldeNex;
using Obroria.Extensions;
using Obroria.RobotCore.Api;
using Obroria.Utils;
using StructuredLogging;
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.Cache;
using Obroria.Redux.Actions.Auth;


namespace Obroria.RobotCore.Startup
{
    public class PushNotificationRegistrationSaga
    {
        readonly IAppStoreForSagas _appStoreForSagas;
        readonly IObroriaApi _apiClient;
        readonly IAnalyticsService _analyticsService;
        readonly IAppDelegateHelper _appDelegatHelper;
        readonly ICache _cache;

        public PushNotificationRegistrationSaga(
            IAppStoreForSagas appStoreForSagas,
            IObroriaApi apiClient,
            IAnalyticsService analyticsService,
            IAppDelegateHelper appDelegatHelper,
            ICache cache)
        {
            _appStoreForSagas = appStoreForSagas;
            _apiClient = apiClient;
            _analyticsService = analyticsService;
            _appDelegatHelper = appDelegatHelper;
            _cache = cache;
        }

        /// <summary>
        /// The token subscription starts as soon as Build runs. The CreatedAccount registration
        /// runs only while the returned observable is subscribed, because it is a Do side effect
        /// inside that pipeline.
        /// </summary>
        public IObservable<Unit> Build()
        {
            var tokenSubscription = _appDelegatHelper.NotificationToken.Subscribe(async (token) =>
            {
                await Register();
            });

            // Item2 of each observed tuple is the dispatched action; only CreatedAccount passes
            // the filter.
            var userLoggedIn = _appStoreForSagas.ObserveActions()
                .Where(tuple => tuple.Item2 is CreatedAccount)
                .ToUnit();

            // The async lambda passed to Do is not awaited, so the Unit flows on before Register
            // finishes. Register catches its own exceptions.
            var autoLoginObservable = userLoggedIn.Do(async tuple =>
            {
                await Register();
            }).ToUnit();

            return autoLoginObservable;
       }

       /// <summary>
       /// Sends Settings.PushNotificationToken, not the cached value, with isDev fixed to false.
       /// The cache is written only when the API returns true.
       /// </summary>
       async Task Register()
       {
            try
            {
                var notificationToken = await _cache.GetObjectAsync<string>("PushNotificationToken", () => null);

                var isDev = false;

                var result = await _apiClient.RegisterForPushNotifications(Xamarin.Forms.Device.RuntimePlatform, Obroria.Utils.Settings.PushNotificationToken, isDev);
                if (result)
                {
                    await _cache.InsertObjectAsync("PushNotificationToken", Settings.PushNotificationToken);
                }
            }
            catch (Exception ex)
            {
                StructuredLogger.Error($"Error registering for push notifications: {ex}");
            }
        }
    }
}
