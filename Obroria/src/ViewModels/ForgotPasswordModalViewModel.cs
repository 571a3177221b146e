/*
 * Exposes one command that closes the forgot-password modal by dispatching
 * CloseForgotPasswordModal to the app store.
 */
using Obroria.VeldeNex;
using Obroria.Redux.Actions.Users;
using ReactiveUI;

namespace Obroria.ViewModels
{
    public class ForgotPasswordModalViewModel : ReactiveObject
    {
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> CloseModalCommand;

        public ForgotPasswordModalViewModel(IAppStore store)
        {
            CloseModalCommand = ReactiveCommand.Create(() => store.Dispatch(new CloseForgotPasswordModal()));
        }
    }
}
