// Stand-in for ReactiveUI.XamForms: tells ReactiveUI when a Forms page or view is active. A page is
// active between its Appearing and Disappearing; a view while the page that holds it is.
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace ReactiveUI.XamForms
{
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        static readonly HashSet<Page> Shown = new HashSet<Page>();
        static Application _watched;

        public int GetAffinityForView(Type view) =>
            typeof(Element).GetTypeInfo().IsAssignableFrom(view.GetTypeInfo()) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            Watch();
            if (view is Page page)
            {
                return Observable.Merge(
                        Observable.FromEventPattern(h => page.Appearing += h, h => page.Appearing -= h).Select(_ => true),
                        Observable.FromEventPattern(h => page.Disappearing += h, h => page.Disappearing -= h).Select(_ => false))
                    .DistinctUntilChanged();
            }

            var element = (Element)view;
            var app = Application.Current;
            if (app == null)
                return Observable.Never<bool>();
            // Evaluated on each page change and each change of the view's parent.
            return Observable.Merge(
                    Observable.FromEventPattern<Page>(h => app.PageAppearing += h, h => app.PageAppearing -= h).Select(_ => 0),
                    Observable.FromEventPattern<Page>(h => app.PageDisappearing += h, h => app.PageDisappearing -= h).Select(_ => 0),
                    Observable.FromEventPattern<System.ComponentModel.PropertyChangedEventHandler, System.ComponentModel.PropertyChangedEventArgs>(
                            h => element.PropertyChanged += h, h => element.PropertyChanged -= h)
                        .Where(e => e.EventArgs.PropertyName == nameof(Element.Parent)).Select(_ => 0))
                .StartWith(0)
                .Select(_ => IsShown(element))
                .DistinctUntilChanged();
        }

        static bool IsShown(Element element)
        {
            for (var e = element.Parent; e != null; e = e.Parent)
            {
                if (e is Page page)
                {
                    lock (Shown)
                        return Shown.Contains(page);
                }
            }
            return false;
        }

        /// <summary>Keeps the set of shown pages of the current application.</summary>
        static void Watch()
        {
            var app = Application.Current;
            lock (Shown)
            {
                if (app == null || app == _watched)
                    return;
                _watched = app;
                Shown.Clear();
            }
            app.PageAppearing += (s, page) => { lock (Shown) Shown.Add(page); };
            app.PageDisappearing += (s, page) => { lock (Shown) Shown.Remove(page); };
        }
    }
}
