/*
 * Store over State and IReduxAction, exposed under both IAppStore and IAppStoreForSagas. The
 * constructor only forwards its arguments to the base Store.
 */
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using NLog;
using Obroria.Redux;
using Obroria.Models;

namespace Obroria.VeldeNex
{
    public class AppStore : Store<State, IReduxAction>, IAppStore, IAppStoreForSagas
    {
        public AppStore(State start, RefAction<State, IReduxAction> reducerFunc, IScheduler observeStateScheduler = null)
            : base(start, reducerFunc, observeStateScheduler)
        {
        }
    }
}
