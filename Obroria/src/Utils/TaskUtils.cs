using System;
using System.Threading.Tasks;

namespace Obroria.Utils
{
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    
    public static class TaskUtils
    {
        /// <summary>
        /// Projects the result of the parent task into a new form.
        /// </summary>
        /// <typeparam name="TSource">The type of the parent task result.</typeparam>
        /// <typeparam name="TResult">The type of the new task result.</typeparam>
        /// <param name="source">The parent task</param>
        /// <param name="selector">The mapping function.</param>
        public static async Task<TResult> Select<TSource, TResult>(this Task<TSource> source, System.Func<TSource, TResult> selector)
        {
            // Faults and cancellation of the source propagate, and the selector runs only on
            // success.
            var influentResult = await source;
            return selector(influentResult);
        }

        /// <summary>
        /// Provides an observable that can be used to determine if a task is running.
        /// </summary>
        /// <param name="task">A running task</param>
        public static IObservable<bool> IsRunningObservable(this Task task)
        {
            // A task that already finished, even faulted or cancelled, yields a single false.
            if (task.IsCompleted)
            {
                return Observable.Return(false);
            }
            else
            {
                // Replaying the last value lets late subscribers see true while the task still runs,
                // and false once it has finished.
                var subject = new ReplaySubject<bool>(1);
                subject.OnNext(true);
                async void Run()
                {
                    // The subject completes right after it pushes false.
                    {
                        try
                        {
                            // Faults and cancellation are swallowed so that false is always
                            // pushed.
                            await task;
                        }
                        catch
                        {
                        }
                        finally
                        {
                            subject.OnNext(false);
                            subject.OnCompleted();
                        }
                    }
                }

                Run();
                return subject.AsObservable();
            }
        }
    }
}
