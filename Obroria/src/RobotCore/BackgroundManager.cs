/*
 * Tracks whether the app is in the foreground or background and publishes each change. OnSleep and
 * OnResume push states into two synchronized subjects. These are merged, stripped of repeats and
 * replayed, so a new subscriber first receives the latest state, which starts as Foreground.
 * Dispose ends that shared connection.
 */
using System;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using static StructuredLogging.StructuredLogger;
using SLogType = StructuredLogging.StructuredLog.SLogProductFamily;
using SLogSubComp = StructuredLogging.StructuredLog.SLogSubComponent;
using SLogCode = StructuredLogging.StructuredLog.SLogCode;

namespace Obroria.RobotCore
{
    public class BackgroundManager : IBackgroundManager, IDisposable
    {
        public IObservable<State> StateObservable { get; }

        private readonly ISubject<State> _onResumeSubject = Subject.Synchronize(new BehaviorSubject<State>(State.Foreground));
        private readonly ISubject<State> _onSleepSubject = Subject.Synchronize(new Subject<State>());
        private readonly IDisposable _disposable;

        public BackgroundManager()
        {
            StateObservable = Observable.Empty<State>();

            var observable = Observable
                .Merge(_onResumeSubject, _onSleepSubject)
                .DistinctUntilChanged()
                .Do(state => Info($"Background state change: {state}", SLogType.Unknown, SLogSubComp.Unknown, SLogCode.Unknown, "", null))
                .Replay(1);

            // Connect starts the replay now, so states are cached and logged once per change even
            // before anyone subscribes.
            _disposable = observable.Connect();

            // Subscribers are notified on the task pool, not on the thread that called OnSleep or
            // OnResume.
            StateObservable = observable.ObserveOn(TaskPoolScheduler.Default);
        }

        public void OnSleep()
        {
            _onSleepSubject.OnNext(State.Background);
        }

        public void OnResume()
        {
            _onResumeSubject.OnNext(State.Foreground);
        }

        public void Dispose()
        {
            _disposable.Dispose();
        }

        public enum State
        {
            Foreground,
            Background,
            Unknown
        }
    }
}
