/*
 * Store view for sagas: observes each state-and-action pair and dispatches further actions.
 */
using System;
using Obroria.Redux;

namespace Obroria.VeldeNex
{
    public interface IAppStoreForSagas
    {
        IObservable<Tuple<State, IReduxAction>> ObserveActions();

        void Dispatch(IReduxAction reduxAction);
    }
}
