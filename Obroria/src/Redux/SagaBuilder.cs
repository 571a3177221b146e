/*
 * Builds sagas that react to actions of one type from the store's action stream. For each match it
 * runs an async callback with the state and action that are paired in the stream. Switch keeps
 * only the newest run: a new match disposes the previous inner observable, which cancels the token
 * its callback was given.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Obroria.VeldeNex;
using Obroria.RobotCore.Time;

namespace Obroria.Redux
{
    public class SagaBuilder : ISagaBuilder
    {
        private readonly IAppStoreForSagas _appStoreForSagas;
        private readonly IDateTimeCalculator _dateTimeCalculator;
        private readonly IClock _clock;

        public SagaBuilder(IAppStoreForSagas appStoreForSagas, IDateTimeCalculator dateTimeCalculator, IClock clock)
        {
            _appStoreForSagas = appStoreForSagas;
            _dateTimeCalculator = dateTimeCalculator;
            _clock = clock;
        }

        public IObservable<Unit> AccessTokenSaga<T>(AccessTokenSagaCallback<T> callback) where T : IReduxAction
        {
            return _appStoreForSagas
                .ObserveActions()
                .Where(tuple => tuple.Item2 is T)
                .Select(tuple =>
                {
                    var (s, a) = tuple;
                    // The inner observable emits nothing and completes when the callback finishes,
                    // so the saga only produces side effects.
                    return Observable.Create<Unit>(async (observer, cancellationToken) =>
                    {
                        await callback(s, (T) a, cancellationToken);
                        observer.OnCompleted();
                        return System.Reactive.Disposables.Disposable.Empty;
                    });
                })
                .Switch();
        }
    }
}
