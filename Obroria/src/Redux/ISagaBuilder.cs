/*
 * Builds an observable saga that runs an access-token callback for each action of type T.
 */
using System;
using System.Reactive;

namespace Obroria.Redux
{
    public interface ISagaBuilder
    {
        IObservable<Unit> AccessTokenSaga<T>(AccessTokenSagaCallback<T> callback)
            where T : IReduxAction;
    }
}
