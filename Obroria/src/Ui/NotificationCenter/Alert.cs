/*
 * Builds a banner notification from a severity and a text. The severity sets the background colour
 * and whether a close control shows. Click and close commands go to the base, which swaps any null
 * command for one that does nothing.
 */
using System.Reactive;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.NotificationCenter
{
    public class Alert : Notification
    {
        public enum AlertType
        {
            ERROR,
            WARN
        }

        public bool IsCloseVisible { get; set; }
        public Color BackgroundColor { get; set; }
        public string AlertText { get; set; }

        public Alert(Alert.AlertType type, string text, ReactiveCommand<Unit, Unit> clickCommand = null, ReactiveCommand<Unit, Unit> closeCommand = null) : base(clickCommand, closeCommand)
        {
            AlertText = text;
            // An error banner cannot be closed, while a warning can. Any other enum value leaves
            // the colour at its default and IsCloseVisible false.
            switch (type)
            {
                case AlertType.ERROR:
                    BackgroundColor = ObroriaColor.Red;
                    IsCloseVisible = false;
                    break;
                case AlertType.WARN:
                    BackgroundColor = ObroriaColor.AlertOrange;
                    IsCloseVisible = true;
                    break;
            }
        }
    }
}
