/*
 * Helpers that turn the store's action stream into sagas and keep them alive. Both BuildSaga
 * overloads pick actions of type T and run an async callback for each. Concat queues these runs,
 * so callbacks execute one at a time in arrival order and no later action cancels an earlier one.
 * WrapSaga logs any exception under the saga's name and resubscribes.
 */
using System;
using System.Threading.Tasks;
using Obroria.VeldeNex;
using Obroria.Extensions;
using Obroria.Utils;
using static StructuredLogging.StructuredLog.SLogProductFamily;
using static StructuredLogging.StructuredLog.SLogSubComponent;
using static StructuredLogging.StructuredLog.SLogCode;
using static StructuredLogging.StructuredLogger;
using System.Reactive;
using System.Reactive.Linq;

namespace Obroria.Redux
{
    public static class SagaHelpers
    {
        public static IObservable<Unit> WrapSaga<T>(string name, IObservable<T> saga)
        {
            // The handler logs and then rethrows so that Retry below sees the error. Retry with no
            // count resubscribes every time, so the returned stream never ends in an error, and a
            // saga that fails on each subscription keeps looping.
            return saga.Catch<T, Exception>(ex =>
                        {
                            Trace($"\n\n*******************************************\nSaga Exception ({name}): " +
                                  $"{ex}" + "********************************************\n\n",
                                StructuredLogging.StructuredLog.SLogProductFamily.Unknown, StructuredLogging.StructuredLog.SLogSubComponent.Unknown, StructuredLogging.StructuredLog.SLogCode.Unknown);

                            return Observable.Throw<T>(ex);
                        })
                .IgnoreElements()
                .ToUnit().Retry();
        }

        public static IObservable<Unit> BuildSaga<T>(this IAppStoreForSagas appStoreForSagas,
            Func<T, Task> callback) where T : IReduxAction
        {
            return appStoreForSagas
                .ObserveActions()
                .Where(tuple => tuple.Item2 is T)
                .Select(tuple =>
                {
                    // The cancellation token is not passed on, so a started callback always runs
                    // to its end.
                    return Observable.Create<Unit>(async (observer, cancellationToken) =>
                    {
                        await callback((T) tuple.Item2);
                        observer.OnCompleted();
                        return System.Reactive.Disposables.Disposable.Empty;
                    });
                }).Concat();
        }

        public static IObservable<Unit> BuildSaga<T>(this IAppStoreForSagas appStoreForSagas,
            Func<State, T, Task> callback) where T : IReduxAction
        {
            return appStoreForSagas
                .ObserveActions()
                .Where(tuple => tuple.Item2 is T)
                .Select(tuple =>
                {
                    return Observable.Create<Unit>(async (observer, cancellationToken) =>
                    {
                        // Item1 is the state paired with the action in the stream.
                        await callback(tuple.Item1, (T) tuple.Item2);
                        observer.OnCompleted();
                        return System.Reactive.Disposables.Disposable.Empty;
                    });
                }).Concat();
        }
    }
}
