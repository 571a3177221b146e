using System;
using System.Reactive;
using System.Reactive.Linq;

namespace Obroria.RobotCore
{
    /// <summary>
    /// Observables for when the mobile device goes into the background and comes back to the foreground.
    /// </summary>
    public interface IForegroundBackgroundMonitor
    {
        /// <summary>
        /// Called when going into foreground.
        /// </summary>
        /// <returns>An Observable of Unit when starting up from backgrounded state.</returns>
        IObservable<Unit> AlreadyInOrWhenEnterForeground();

        /// <summary>
        /// Called when going into background.
        /// </summary>
        /// <returns>An Observable of Unit when backgrounded from foregrounded state.</returns>
        IObservable<Unit> AlreadyInOrWhenEnterBackground();

        /// <summary>
        /// Only returns when an application goes from backgground to foreground. If it is initializing
        /// then it will return when it transitions to being in the background.
        /// </summary>
        /// <returns>An Observable that only returns when app enters into the foreground from the background.</returns>
        IObservable<Unit> EnterForeground();
    }
}
