/*
 * Base page that gathers subscriptions into one CompositeDisposable. AutoDispose gives that
 * container to the caller, and CleanUp disposes everything added. Once it is disposed, anything
 * added later is disposed right away.
 */
using System;
using System.Reactive.Disposables;
using Obroria.Utils;
using ReactiveUI.XamForms;

namespace Obroria.Ui
{
    public class ObroriaContentPage<TViewModel> : ReactiveContentPage<TViewModel>, ICleanUppable
        where TViewModel : class
    {
        readonly CompositeDisposable _subscriptionDisposable = new CompositeDisposable();

        [Obsolete("AutoDispose may introduce memory leaks. Consider using ReactiveObroriaContentPage and ReactiveUI's this.WhenActivated instead, but check that you don't rely on the (incorrect) timing of Xamarin Forms' OnAppearing hook first. See ReactiveObroriaContentPage for details.")]
        protected void AutoDispose(Action<CompositeDisposable> action)
        {
            action(_subscriptionDisposable);
        }

        public void CleanUp()
        {
            _subscriptionDisposable.Dispose();
        }
    }
}
