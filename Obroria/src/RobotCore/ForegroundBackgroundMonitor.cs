using System;
using System.Reactive;
using System.Reactive.Linq;

namespace Obroria.RobotCore
{
    /// <summary>
    /// Foreground and background changes, read from the background manager's state.
    /// </summary>
    public class ForegroundBackgroundMonitor : IForegroundBackgroundMonitor
    {
        private readonly IBackgroundManager _backgroundManager;

        public ForegroundBackgroundMonitor(IBackgroundManager backgroundManager)
        {
            _backgroundManager = backgroundManager;
        }

        public IObservable<Unit> AlreadyInOrWhenEnterForeground()
            => _backgroundManager.StateObservable.Where(state => state == BackgroundManager.State.Foreground).Select(_ => Unit.Default);

        public IObservable<Unit> AlreadyInOrWhenEnterBackground()
            => _backgroundManager.StateObservable.Where(state => state == BackgroundManager.State.Background).Select(_ => Unit.Default);

        // The state replays the latest value to a new subscriber; skipping it leaves only the changes
        // that follow, of which the foreground ones come back from the background.
        public IObservable<Unit> EnterForeground()
            => _backgroundManager.StateObservable.Skip(1).Where(state => state == BackgroundManager.State.Foreground).Select(_ => Unit.Default);
    }
}
