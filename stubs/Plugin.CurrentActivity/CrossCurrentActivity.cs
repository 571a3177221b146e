// Stand-in for Plugin.CurrentActivity: keeps the activity the app last started or resumed.
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    class CurrentActivityImplementation : ICurrentActivity
    {
        Activity activity;

        public Activity Activity
        {
            get => activity ?? (Application.Context as Application)?.CurrentActivity;
            set => activity = value;
        }

        public Context AppContext => Application.Context;

        /// <summary>
        /// Only stores the activity; the plugin's Init also registers for activity lifecycle
        /// events.
        /// </summary>
        public void Init(Activity activity, Bundle bundle) => Activity = activity;
    }
}
