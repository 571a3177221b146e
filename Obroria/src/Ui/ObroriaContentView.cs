/*
 * Base view with the same subscription container as the base page: AutoDispose adds to it and
 * CleanUp disposes it. It also offers an overridable main button, which is null by default.
 */
using System;
using System.Reactive.Disposables;
using Obroria.Utils;
using ReactiveUI.XamForms;

namespace Obroria.Ui
{
    public class ObroriaContentView<TViewModel> : ReactiveContentView<TViewModel>, ICleanUppable
        where TViewModel : class
    {
        readonly CompositeDisposable _subscriptionDisposable = new CompositeDisposable();

        protected void AutoDispose(Action<CompositeDisposable> action)
        {
            action(_subscriptionDisposable);
        }

        /// <summary>
        /// The view's main action button, for views that have one.
        /// </summary>
        protected virtual Xamarin.Forms.Button OnButton => null;

        public void CleanUp()
        {
            _subscriptionDisposable.Dispose();
        }
    }
}
