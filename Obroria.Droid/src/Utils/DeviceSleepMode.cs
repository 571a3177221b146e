/*
 * Keeps the screen on, or lets it sleep, by toggling KeepScreenOn on the window of the activity
 * held in the Xamarin.Forms context.
 */
using Android.Views;
using Obroria.Utils;

namespace Obroria.Droid.Utils
{
    public class DeviceSleepMode : IDeviceSleepMode
    {
        /// <summary>
        /// The window is captured once at construction, so the flags affect only that activity; a
        /// non-Activity context makes construction throw.
        /// </summary>
        private readonly Window window = (Xamarin.Forms.Forms.Context as Android.App.Activity).Window;

        public void DisableSleepMode()
        {
            window.AddFlags(WindowManagerFlags.KeepScreenOn);
        }

        public void EnableSleepMode()
        {
            window.ClearFlags(WindowManagerFlags.KeepScreenOn);
        }
    }
}
