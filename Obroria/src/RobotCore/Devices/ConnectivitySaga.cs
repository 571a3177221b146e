/*
 * Forwards each value of the service's connectivity stream to the store as a ConnectivityChanged
 * action. Build returns that stream, and its side effect runs only while something is subscribed.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Obroria.VeldeNex;
using Obroria.Extensions;
using Obroria.Redux.Actions;
using Obroria.Utils;

namespace Obroria.RobotCore.Devices
{
    public class ConnectivitySaga
    {
        private readonly IObservable<Unit> _saga;

        public ConnectivitySaga(IAppStoreForSagas appStore, IConnectivityService connectivityService)
        {
            _saga = connectivityService.IsConnectedObservable
                .Do(connected => { appStore.Dispatch(new ConnectivityChanged(connected)); })
                .ToUnit();
        }

        public IObservable<Unit> Build()
        {
            return _saga;
        }
    }
}
