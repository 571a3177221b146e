/*
 * Reactive view-model base with an activator for activation-scoped subscriptions.
 */
using System;
using ReactiveUI;
using Splat;

namespace Obroria.Ui
{
    public class ViewModelBase : ReactiveObject, IViewModelBase
    {
        public ViewModelActivator Activator { get; } = new ViewModelActivator();
    }
}
