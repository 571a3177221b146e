/*
 * Disposable contract that receives sleep and resume calls and publishes the BackgroundManager
 * state as an observable.
 */
using System;
using System.Reactive;

namespace Obroria.RobotCore
{
    public interface IBackgroundManager : IDisposable
    {
        void OnSleep();

        void OnResume();

        IObservable<BackgroundManager.State> StateObservable { get; }
    }
}
