/*
 * Exposes an OK command that dismisses the error popup by dispatching CloseErrorPopup; the class
 * raises no property-change notifications.
 */
using Obroria.VeldeNex;
using Obroria.Redux.Actions.NotificationCenter;
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class NotificationCenterErrorViewModel
    {
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> OkCommand;

        public NotificationCenterErrorViewModel(IAppStore store)
        {
            OkCommand = ReactiveCommand.Create(() => store.Dispatch(new CloseErrorPopup()));
        }
    }
}
