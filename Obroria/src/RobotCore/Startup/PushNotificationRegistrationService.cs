/*
 * Performs one push notification registration on request. It sends the current platform name and
 * the token from Settings with isDev false, caches that token only when the API reports success,
 * and logs any exception instead of throwing.
 */
using Obroria.Cache;
using Obroria.RobotCore.Api;
using Obroria.Utils;
using StructuredLogging;
using System;
using System.Threading.Tasks;


namespace Obroria.RobotCore.Startup
{
    public class PushNotificationRegistrationService : IPushNotificationRegistrationService
    {
        readonly IObroriaApi _apiClient;
        readonly ICache _cache;

        public PushNotificationRegistrationService(IObroriaApi apiClient, ICache cache)
        {
            _apiClient = apiClient;
            _cache = cache;
        }

        /// <summary>
        /// Returns normally even when registration fails, because every exception is caught and
        /// logged.
        /// </summary>
        public async Task RegisterForPushNotifications()
        {
            try
            {
                var notificationToken = await _cache.GetObjectAsync<string>("PushNotificationToken", () => null);

                var isDev = false;

                var result = await _apiClient.RegisterForPushNotifications(Xamarin.Forms.Device.RuntimePlatform, Obroria.Utils.Settings.PushNotificationToken, isDev);
                if (result)
                {
                    // The cached token is updated only after a successful registration, so a
                    // failed call leaves the previous cached value in place.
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
