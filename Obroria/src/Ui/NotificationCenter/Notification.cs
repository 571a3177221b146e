/*
 * Base for notification-centre items, holding the click and close commands that views bind to. The
 * constructor passes each command through CommandOrBlank, so neither command is null after
 * construction.
 */
using System.Reactive;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.NotificationCenter
{
    public abstract class Notification
    {
        public ReactiveCommand<Unit, Unit> ClickCommand { get; set; }
        public ReactiveCommand<Unit, Unit> CloseCommand { get; set; }

        protected Notification(ReactiveCommand<Unit, Unit> clickCommand = null, ReactiveCommand<Unit, Unit> closeCommand = null)
        {
            ClickCommand = CommandOrBlank(clickCommand);
            CloseCommand = CommandOrBlank(closeCommand);
        }

        public ReactiveCommand<Unit, Unit> CommandOrBlank(ReactiveCommand<Unit, Unit> command)
        {
            // Each null gets its own new command that does nothing when executed.
            return command ?? ReactiveCommand.Create(() => { });
        }
    }
}
