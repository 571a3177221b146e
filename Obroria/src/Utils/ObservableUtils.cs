/*
 * Rx extension helpers. GetValue and HasValue read what an observable pushes during Subscribe, and
 * ToUnit and Compact are simple projections. All three LatestCompletedTask overloads feed the
 * three-parameter version. It starts a task for each source element and keeps the pending tasks in
 * arrival order under a lock. When one task finishes, it is dropped together with every older
 * pending task, so a slow earlier task never emits after a later one.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace Obroria.Utils
{
    public static class ObservableUtils
    {
        /// <summary>
        /// Returns the single value that was observed by this observable.  If no value is present null will be returned.
        /// </summary>
        /// <typeparam name="TSource"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static TSource GetValue<TSource>(this IObservable<TSource> source)
        {
            TSource value = default(TSource);

            // The subscription is disposed at once, so only values pushed during the Subscribe
            // call itself are seen. A source that replays or holds a current value gives the last
            // one pushed; any other source gives default(TSource), e.g. 0 for int.
            using (source.Subscribe(x => value = x))
            {
            }

            return value;
        }

        public static bool HasValue<TSource>(this IObservable<TSource> source)
        {
            bool hasValue = false;
            using (source.Subscribe(x => hasValue = true ))
            {
            }

            return hasValue;
        }

        /// <summary>
        /// Keeps only the timing of the values.
        /// </summary>
        public static IObservable<System.Reactive.Unit> ToUnit<T>(this IObservable<T> source) =>
            source.Select(_ => System.Reactive.Unit.Default);

        /// <summary>
        /// Leaves out the null values.
        /// </summary>
        public static IObservable<T> Compact<T>(this IObservable<T> source) =>
            source.Where(value => value != null);

        /// <summary>
        /// The element is itself the task, and the task's result is emitted.
        /// </summary>
        public static IObservable<T> LatestCompletedTask<T>(this IObservable<Task<T>> source) =>
            LatestCompletedTask<Task<T>, T, T>(source, element => element, (element, result) => result);

        /// <summary>
        /// The task only gates emission; what is emitted is the source element that started it.
        /// </summary>
        public static IObservable<TSource> LatestCompletedTask<TSource, TTask>(
            this IObservable<TSource> source,
            Func<TSource, Task<TTask>> taskSelector) =>
            LatestCompletedTask<TSource, TTask, TSource>(source, element => taskSelector(element), (element, result) => element);

        public static IObservable<TResult> LatestCompletedTask<TSource, TTask, TResult>(
            this IObservable<TSource> source,
            Func<TSource, Task<TTask>> taskSelector,
            Func<TSource, TTask, TResult> resultSelector
        ) =>
            Observable.Create<TResult>(observer =>
            {

                var sourceSubscription = new CompositeDisposable();
                // Each entry holds the task, the element that started it and the disposables of
                // its completion subscription, in the order the elements arrived.
                var pending            = new List<Tuple<Task<TTask>, TSource, IDisposable>>();
                var @lock              = new object();

                return source.Subscribe(element =>
                {
                    var task         = taskSelector(element);
                    var disposables  = new CompositeDisposable();
                    lock (@lock)
                    {
                        pending.Add(Tuple.Create(task, element, (IDisposable)disposables));
                        sourceSubscription.Add(disposables);
                    }

                    task.ToObservable(Scheduler.Immediate)
                        .Subscribe(taskResult =>
                        {
                            TResult result;
                            lock (@lock)
                            {
                                // Example: tasks A, B and C start in that order and B finishes
                                // first. pendingLen is 2, so A's and B's subscriptions are
                                // disposed and removed, A's later result is never emitted, and C
                                // stays pending.
                                var pendingLen = pending.FindLastIndex(t => ReferenceEquals(t.Item1, task)) + 1;
                                for (int i = 0; i < pendingLen; i++)
                                {
                                    var item = pending[i];
                                    var itemDisposables = item.Item3;
                                    itemDisposables.Dispose();
                                    sourceSubscription.Remove(itemDisposables);
                                }

                                pending.RemoveRange(0, pendingLen);
                            }
                            result = resultSelector(element, taskResult);
                            observer.OnNext(result);
                        })
                        .DisposeWith(disposables);
                }).DisposeWith(sourceSubscription);
            });
    }
}
