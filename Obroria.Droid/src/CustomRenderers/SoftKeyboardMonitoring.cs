/*
 * Base class for a keyboard service that exposes a visibility event and a public method for
 * raising it, with SoftKeyboardEventArgs carrying the visibility flag.
 */
using Android.Runtime;
using System;

namespace Obroria.Droid.CustomRenderers
{
    //https://stackoverflow.com/questions/47087966/detect-keyboard-is-showing-for-xamarin-forms-any-android-version
    public abstract class SoftKeyboardServiceBase
    {
        /// <summary>
        /// Declared virtual, so subclasses can override how handlers are added and removed.
        /// </summary>
        public virtual event EventHandler<SoftKeyboardEventArgs> VisibilityChanged;

        public void InvokeVisibilityChanged(SoftKeyboardEventArgs args)
        {
            // With no subscribers nothing happens. The sender is the service itself.
            this.VisibilityChanged?.Invoke(this, args);
        }
    }

    public class SoftKeyboardEventArgs : EventArgs
    {
        public SoftKeyboardEventArgs(bool isVisible)
        {
            this.IsVisible = isVisible;
        }

        public bool IsVisible { get; private set; }
    }
}
