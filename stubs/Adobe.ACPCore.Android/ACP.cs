// Stand-in for the Adobe Experience Platform Mobile SDK (Com.Adobe.Marketing.Mobile): the core starts once its
// extensions are registered and keeps what the app tracks (actions, states, lifecycle) as the SDK would queue them;
// nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Runtime;

namespace Com.Adobe.Marketing.Mobile
{
    public enum WrapperType { None, ReactNative, Flutter, Cordova, Unity, Xamarin }

    public enum LoggingMode { Error, Warning, Debug, Verbose }

    public interface IAdobeCallback : IJavaObject
    {
        void Call(Java.Lang.Object p0);
    }

    public sealed class ACPCore : Java.Lang.Object
    {
        static readonly object gate = new object();
        static readonly List<string> extensions = new List<string>();

        public static WrapperType Wrapper { get; private set; }
        public static LoggingMode LogLevel { get; set; }
        public static Android.App.Application Application { get; set; }
        public static string AppId { get; private set; }
        public static bool Started { get; private set; }
        public static bool InLifecycleSession { get; private set; }
        public static List<(string kind, string name, IDictionary<string, string> data)> Tracked { get; } = new List<(string, string, IDictionary<string, string>)>();

        internal static void Register(string extension)
        {
            lock (gate)
                extensions.Add(extension);
        }

        public static void SetWrapperType(WrapperType wrapperType) => Wrapper = wrapperType;

        public static void Start(IAdobeCallback completionCallback)
        {
            if (Application == null)
                throw new InvalidOperationException("ACPCore.Application must be set before Start");
            Started = true;
            Task.Run(() => completionCallback?.Call(null));
        }

        /// <summary>
        /// Only stores the id, whereas the real SDK fetches that app's remote configuration.
        /// </summary>
        public static void ConfigureWithAppID(string appId) => AppId = appId;

        public static void LifecycleStart(IDictionary<string, string> additionalContextData)
        {
            InLifecycleSession = true;
            Track("lifecycleStart", null, additionalContextData);
        }

        public static void LifecyclePause()
        {
            InLifecycleSession = false;
            Track("lifecyclePause", null, null);
        }

        public static void TrackAction(string action, IDictionary<string, string> contextData) => Track("action", action, contextData);
        public static void TrackState(string state, IDictionary<string, string> contextData) => Track("state", state, contextData);

        /// <summary>
        /// Calls are only recorded in memory here, whereas the real SDK sends them as hits to
        /// Adobe's servers.
        /// </summary>
        static void Track(string kind, string name, IDictionary<string, string> data)
        {
            lock (gate)
                Tracked.Add((kind, name, data));
        }
    }

    public sealed class ACPIdentity : Java.Lang.Object
    {
        public static void RegisterExtension() => ACPCore.Register("com.adobe.module.identity");
    }

    public sealed class ACPLifecycle : Java.Lang.Object
    {
        public static void RegisterExtension() => ACPCore.Register("com.adobe.module.lifecycle");
    }

    public sealed class ACPAnalytics : Java.Lang.Object
    {
        public static void RegisterExtension() => ACPCore.Register("com.adobe.module.analytics");
    }
}
