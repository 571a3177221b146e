/*
 * Waits, through SagaHelpers.BuildSaga, for UpdateNotificationPreferences actions and sends each
 * action's preferences to the user API. A false reply and a thrown exception are both only logged,
 * and the handler dispatches nothing, so the preferences the page already shows stay in the store
 * even when saving fails.
 */
using System;
using System.Reactive;
using System.Threading;
using Obroria.Redux;
using Obroria.Redux.Actions.AccountSettings;
using Obroria.RobotCore.User;
using Obroria.VeldeNex;
using StructuredLogging;

namespace Obroria.Sagas
{
    /// <summary>
    /// Saves the preferences the notification preferences page sends with
    /// UpdateNotificationPreferences; the reducer already holds them for the page's toggles.
    /// </summary>
    public class NotificationPreferencesSaga
    {
        private readonly IAppStoreForSagas _store;
        private readonly IUserApiRepository _userApiRepository;

        public NotificationPreferencesSaga(IAppStoreForSagas store, IUserApiRepository userApiRepository)
        {
            _store = store;
            _userApiRepository = userApiRepository;
        }

        public IObservable<Unit> Build()
        {
            return SagaHelpers.BuildSaga<UpdateNotificationPreferences>(_store, async action =>
            {
                try
                {
                    // CancellationToken.None means nothing in this saga can cancel the save once
                    // it has started.
                    if (!await _userApiRepository.UpdateNotificationPreference(action.Preferences, CancellationToken.None))
                    {
                        StructuredLogger.Error("The notification preferences were not saved");
                    }
                }
                catch (Exception ex)
                {
                    // Catching here keeps a failed save from leaving the handler as an exception;
                    // the exception's full text goes to the log.
                    StructuredLogger.Error($"Saving the notification preferences failed: {ex}");
                }
            });
        }
    }
}
