/*
 * Watches the store's action stream and reacts to each ManageDurableSelected action. It reads the
 * phone's timezone and the list of available timezones from the timezone service, then dispatches
 * both together in one TimezoneListRetrieved action. If either service call fails, the error is
 * logged and no list action is sent for that selection.
 */
using Obroria.VeldeNex;
using Obroria.Extensions;
using Obroria.Redux.Actions.ConnectedDevices;
using Obroria.Redux.Actions.ProductControlPage;
using Obroria.Utils;
using System;
using System.Reactive;
using System.Reactive.Linq;
using StructuredLogging;

namespace Obroria.RobotCore.Devices
{
    public class GetTimezonesSaga
    {
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly ITimezoneService _timezoneService;

        public GetTimezonesSaga(
            IAppStoreForSagas appStoreForSagas,
            ITimezoneService timeZoneService)
        {
            _appStoreForSagas = appStoreForSagas;
            _timezoneService = timeZoneService;
        }

        public IObservable<Unit> Build()
        {
            IObservable<Unit> getTimezonesSaga = _appStoreForSagas
                .ObserveActions()
                .Where(tuple => tuple.Item2 is ManageDurableSelected)
                .Do(async _ =>
                {
                    try
                    {
                        string timezoneFromPhone = _timezoneService.GetTimezoneOfPhone();
                        string[] timezoneList = _timezoneService.GetTimezoneList();
                        _appStoreForSagas.Dispatch(new TimezoneListRetrieved(timezoneList, timezoneFromPhone));
                    }
                    catch (Exception e)
                    {
                        StructuredLogger.Error($"Error retrieving timezones: {e}");
                    }
                })
                .ToUnit();

            return getTimezonesSaga;
        }
    }
}
