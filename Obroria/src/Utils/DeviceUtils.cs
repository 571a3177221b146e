using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Obroria.Utils
{
    public static class DeviceUtils
    {
        /// <summary>
        /// Runs the work on the main (UI) thread; the task ends when the work has.
        /// </summary>
        public static Task OnMain(Action action) => Device.InvokeOnMainThreadAsync(action);

        public static Task OnMain(Func<Task> work) => Device.InvokeOnMainThreadAsync(work);
    }
}
