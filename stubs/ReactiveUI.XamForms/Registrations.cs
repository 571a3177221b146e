// Stand-in for ReactiveUI.XamForms: registers, as this assembly loads (under a name that ReactiveUI's own lookup of
// "ReactiveUI.XamForms.Registrations" does not find and try to create), view activation for Forms elements
// and Forms' main thread as RxApp.MainThreadScheduler.
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using Splat;
using Xamarin.Forms;

namespace ReactiveUI.XamForms
{
    static class FormsRegistrations
    {
#pragma warning disable CA2255 // on purpose: the registrations must be in place before any view calls WhenActivated
        [ModuleInitializer]
        internal static void Register()
        {
            Locator.CurrentMutable.RegisterConstant(new ActivationForViewFetcher(), typeof(IActivationForViewFetcher));
            if (!ModeDetector.InUnitTestRunner())
                RxApp.MainThreadScheduler = new FormsMainThreadScheduler();
        }

        /// <summary>Runs work through Device.BeginInvokeOnMainThread, after a Forms timer when it is due later.</summary>
        class FormsMainThreadScheduler : LocalScheduler
        {
            public override IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
            {
                var result = new SingleAssignmentDisposable();
                void Run()
                {
                    if (!result.IsDisposed)
                        result.Disposable = action(this, state);
                }
                if (dueTime <= TimeSpan.Zero)
                    Device.BeginInvokeOnMainThread(Run);
                else
                    Device.StartTimer(dueTime, () => { Run(); return false; });
                return result;
            }
        }
    }
}
