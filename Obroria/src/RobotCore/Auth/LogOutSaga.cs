/*
 * Builds a saga that answers each LogOutRequested action by clearing local user data and then
 * ending the session. The steps run in order inside one try block, so a throw skips the remaining
 * steps. LoggedOut and LoadingComplete are dispatched after the try block, so they go out even
 * then. Build returns the one observable created in the constructor.
 */
using System;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Persistence;
using Obroria.Redux;
using Obroria.Redux.Actions.Auth;
using Obroria.Redux.Actions.Loading;
using Obroria.RobotCore.Constants;
using World = StructuredLogging.StructuredLogger;
using System.Reactive;
using Obroria.Cache;
using Obroria.Notifications;
using Obroria.RobotCore.Devices;
using Obroria.RobotCore.Products;
using Obroria.RobotCore.User;
using Obroria.Status;

namespace Obroria.RobotCore.Auth
{
    public class LogOutSaga
    {
        private readonly IObservable<Unit> _saga;
        public LogOutSaga(
            VeldeNex.IAppStoreForSagas appStoreForSagas, 
            IAuthenticationService authenticationService, 
            INotificationCenterService notificationCenterService,
            IThingsService thingsService,
            ICache cache,
            IFeatureStatusService featureStatusService,
            IUserService userService,
            IProductService productService,
            ICacheService cacheService
        )
        {
            _saga = SagaHelpers.BuildSaga<LogOutRequested>(appStoreForSagas,
                async (LogOutRequested action) =>
                {
                    try
                    {
                        appStoreForSagas.Dispatch(new LoadingStarted());

                        var connectedDevices = thingsService.ThingsList();

                        // Local things and cached notifications are removed before the user,
                        // product and cache data.
                        thingsService.RemoveAllLocalThings();
                        notificationCenterService.RemoveCachedNotifications();

                        // A false return is only logged, and the cleanup goes on.
                        if (!userService.RemoveAllUserInformation())
                        {
                            World.Error("Failed to remove all user information");
                        }

                        productService.ClearProductDetails();

                        // Awaited, so the cache is empty before feature status is retrieved and
                        // the session is ended.
                        await cache.DeleteAllAsync();

                        // Retrieve latest feature status while session still active.
                        featureStatusService.Retrieve();
                        cacheService.Clear();

                        // Ends the session last, after every local clear above has run.
                        await authenticationService.LogoutAsync();
                    }
                    catch (System.Exception ex)
                    {
                        World.Debug($"Logout threw an exception: {ex}");
                    }
                    // Both actions follow the try block, so they are dispatched whether the
                    // cleanup finished or threw.
                    appStoreForSagas.Dispatch(new LoggedOut());
                    appStoreForSagas.Dispatch(new LoadingComplete());
                });
        }
        public IObservable<Unit> Build()
        {
                return _saga;
        }
    }
}
