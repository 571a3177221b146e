/*
 * Handles DeleteSchedule actions by delegating to the device updater's DeleteSchedule. Success
 * dispatches ScheduleDeletionComplete, while a false result or an exception shows a localized
 * error alert. Loading actions bracket each attempt.
 */
using System;
using System.Reactive;
using System.Text;
using Obroria.VeldeNex;
using Obroria.Internationalization;
using Obroria.Redux;
using Obroria.Redux.Actions.ErrorAlerts;
using Obroria.Redux.Actions.Loading;
using Obroria.Redux.Actions.ProductControl;
using Obroria.RobotCore.Api;
using Obroria.RobotCore.Auth;

namespace Obroria.RobotCore.Devices
{
    public class DeleteScheduleSaga
    {
        private readonly IAppStoreForSagas _store;
        private readonly IObroriaApi _obroriaApi;
        private readonly IDeviceUpdater _deviceUpdater;

        /// <summary>
        /// Static, so these are shared by all instances. They are rewritten at the start of each
        /// action, before any call that can fail, so both error paths show the current localized
        /// text.
        /// </summary>
        static string errorTitle, errorMessage;

        public DeleteScheduleSaga(IAppStoreForSagas appStoreForSagas, IObroriaApi obroriaApi, ICredentialsService credentialsService, IDeviceUpdater deviceUpdater)
        {
            _store = appStoreForSagas;
            _obroriaApi = obroriaApi;

            _deviceUpdater = deviceUpdater;
        }

        public IObservable<Unit> Build()
        {
            var saga =
                SagaHelpers.BuildSaga<DeleteSchedule>(_store, async action =>
                {
                    try
                    {
                        errorTitle = TranslateExtension.StringProviderService.GetString("error_dialog_title");
                        errorMessage = TranslateExtension.StringProviderService.GetString("edit_schedule_error_deleting_schedule");

                        _store.Dispatch(new LoadingStarted());

                        // ThingId is passed as the thing name. DeviceUpdater.DeleteSchedule
                        // returns false without a server call when either value is null or empty.
                        var response = await _deviceUpdater.DeleteSchedule(action.ScheduleId, action.ThingId);

                        if (response)
                        {
                            _store.Dispatch(new ScheduleDeletionComplete());
                        }
                        else
                        {
                            _store.Dispatch(new ShowErrorAlert(errorTitle, errorMessage));
                        }
                    }
                    catch (Exception)
                    {
                        _store.Dispatch(new ShowErrorAlert(errorTitle, errorMessage));
                    }
                    finally
                    {
                        // Clears the loading indicator whatever the outcome.
                        _store.Dispatch(new LoadingComplete());
                    }
                });

            return saga;
        }
    }
}
