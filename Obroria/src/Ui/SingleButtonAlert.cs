/*
 * Immutable alert data set once in the constructor: title, message, one button's label and the
 * action for that button.
 */
using System;

namespace Obroria.Ui
{
    public class SingleButtonAlert
    {
        public string Title { get; }

        public string Message { get; }

        public string ButtonText { get; }

        public Action ButtonHandler { get; }

        public SingleButtonAlert(string title, string message, string buttonText, Action buttonHandler)
        {
            Title = title;
            Message = message;
            ButtonText = buttonText;
            ButtonHandler = buttonHandler;
        }
    }
}
