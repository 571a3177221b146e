// Stand-in for Mono.Android (Android.App, Android.OS): the application object and the activity life cycle as the
// host program drives it through Instrumentation, the way the OS calls an app: one application context made from
// the manifest, activities created, started, resumed, paused and destroyed on the one UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// Runs an app's application object, activities, dialogs and UI-thread queue inside the host
    /// process, where on Android the system creates and drives them. The host calls Instrumentation
    /// to build the application from a manifest and then to step each activity through create,
    /// start, resume, pause, stop and destroy.
    /// </summary>
    public class Application : ContextWrapper
    {
        PackageManager packageManager;
        Android.Content.Res.Resources resources;
        readonly Dictionary<string, Java.Lang.Object> services = new Dictionary<string, Java.Lang.Object>();
        readonly Dictionary<string, ISharedPreferences> preferences = new Dictionary<string, ISharedPreferences>();
        readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)>();

        public Application() { }

        public static Context Context { get; private set; }

        public override Context ApplicationContext => this;
        public override PackageManager PackageManager => packageManager;
        public override Android.Content.Res.Resources Resources => resources;
        public Activity CurrentActivity { get; internal set; }

        /// <summary>What the host hands each started activity (Instrumentation.StartActivity does it).</summary>
        public event Action<Intent> ActivityRequested;

        /// <summary>Each dialog shown in a window of the app, for the host to show.</summary>
        public event Action<Dialog> DialogShown;

        internal void OnDialogShown(Dialog dialog) => DialogShown?.Invoke(dialog);

        public virtual void OnCreate() { }

        internal void Attach(PackageManifest manifest, Type resourceClass)
        {
            packageManager = new PackageManager(manifest);
            resources = new Android.Content.Res.Resources(resourceClass, Path.Combine(Path.GetDirectoryName(manifest.Path), "..", "Assets"));
            services[WifiService] = new Android.Net.Wifi.WifiManager();
            services[ConnectivityService] = new Android.Net.ConnectivityManager();
            services[LocationService] = new Android.Locations.LocationManager();
            services[NotificationService] = new NotificationManager();
            services[InputMethodService] = new Android.Views.InputMethods.InputMethodManager();
            Context = this;
        }

        public override Java.Lang.Object GetSystemService(string name) => services.TryGetValue(name, out var s) ? s : null;

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name, out var p))
                    preferences[name] = p = new SharedPreferences(Path.Combine(packageManager.DataDir, "shared_prefs", name + ".xml"));
                return p;
            }
        }

        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (receivers)
                receivers.Add((receiver, filter));
            return null;
        }

        public override void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (receivers)
                receivers.RemoveAll(r => r.receiver == receiver);
        }

        /// <summary>Delivers a broadcast to each receiver whose filter names its action, later, on the UI thread, as
        /// Android does.</summary>
        public void SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            // Receivers are matched on the action alone, unlike Android, which also matches a
            // filter's categories and data.
            lock (receivers)
                targets = receivers.Where(r => r.filter.Actions.Contains(intent.Action)).Select(r => r.receiver).ToList();
            foreach (var receiver in targets)
                Android.OS.Looper.MainLooper.Post(() => receiver.OnReceive(this, intent));
        }

        public override void StartActivity(Intent intent) => ActivityRequested?.Invoke(intent);
    }

    public class Activity : ContextThemeWrapper
    {
        bool finishing;

        public Activity() { }
        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Intent Intent { get; set; }
        public Application Application { get; private set; }
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        /// <summary>
        /// Always null in this stub, unlike Android, which gives the view that has focus.
        /// </summary>
        public Android.Views.View CurrentFocus => null;
        public Android.Views.IWindowManager WindowManager { get; } = new Android.Views.WindowManagerImpl();
        public bool IsFinishing => finishing;

        internal void Attach(Application application, Intent intent)
        {
            Application = application;
            Intent = intent;
            AttachBaseContext(application);
        }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        public virtual void OnBackPressed() => Finish();
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        public virtual void Finish()
        {
            finishing = true;
            Finished?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raised when the activity asks to finish; the host then pauses and destroys it.</summary>
        public event EventHandler Finished;

        /// <summary>
        /// No prompt is shown. The result comes at once on the calling thread, granted exactly for
        /// the permissions the manifest declares. Android instead asks the user and answers later.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var results = permissions.Select(p => PackageManager.CheckPermission(p, PackageName)).ToArray();
            OnRequestPermissionsResult(requestCode, permissions, results);
        }

        /// <summary>
        /// Always false in this stub, unlike Android, which gives true once the user has denied the
        /// permission.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        internal void PerformCreate(Android.OS.Bundle state) => OnCreate(state);
        internal void PerformStart() => OnStart();
        internal void PerformResume() { Application.CurrentActivity = this; OnResume(); }
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
    }

    /// <summary>How the OS (here the host program) makes the application and drives an activity's life cycle.</summary>
    public class Instrumentation : Java.Lang.Object
    {
        /// <summary>Creates the application context for the app whose manifest is given; the Resource class holds its ids.</summary>
        public static Application NewApplication(Type applicationType, string manifestPath, Type resourceClass, IReadOnlyDictionary<string, string> settings = null)
        {
            var app = (Application)Activator.CreateInstance(applicationType);
            app.Attach(new PackageManifest(manifestPath, settings), resourceClass);
            return app;
        }

        public static Activity NewActivity(Type activityType, Application application, Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Attach(application, intent);
            return activity;
        }

        public static Service NewService(Type serviceType, Application application)
        {
            var service = (Service)Activator.CreateInstance(serviceType);
            service.Attach(application);
            return service;
        }

        public static void CallActivityOnCreate(Activity activity, Android.OS.Bundle icicle) => activity.PerformCreate(icicle);
        public static void CallActivityOnStart(Activity activity) => activity.PerformStart();
        public static void CallActivityOnResume(Activity activity) => activity.PerformResume();
        public static void CallActivityOnPause(Activity activity) => activity.PerformPause();
        public static void CallActivityOnStop(Activity activity) => activity.PerformStop();
        public static void CallActivityOnDestroy(Activity activity) => activity.PerformDestroy();
    }

    public class Service : ContextWrapper
    {
        internal void Attach(Context application) => AttachBaseContext(application);
    }

    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; set; }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        readonly Context context;
        public Dialog(Context context) { this.context = context; }
        public bool IsShowing { get; private set; }

        // A dialog is a window of its own: the application hands it to the host, which shows windows.
        public virtual void Show()
        {
            IsShowing = true;
            (context?.ApplicationContext as Application)?.OnDialogShown(this);
            showListener?.OnShow(this);
        }

        public virtual void Dismiss() => IsShowing = false;
        IDialogInterfaceOnShowListener showListener;
        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;
    }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<int, Android.Widget.Button> buttons = new Dictionary<int, Android.Widget.Button>();
        readonly Dictionary<int, EventHandler<DialogClickEventArgs>> listeners = new Dictionary<int, EventHandler<DialogClickEventArgs>>();

        public AlertDialog(Context context) : base(context) { }
        public string Title { get; private set; }
        public string Message { get; private set; }
        public void SetTitle(string title) => Title = title;
        public void SetMessage(string message) => Message = message;

        /// <summary>
        /// A button that was never set is made on the spot, unlike Android, which gives null for
        /// it.
        /// </summary>
        public Android.Widget.Button GetButton(int whichButton)
            => buttons.TryGetValue(whichButton, out var button) ? button : buttons[whichButton] = new Android.Widget.Button(null);

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            GetButton(whichButton).Text = text;
            listeners[whichButton] = handler;
        }

        /// <summary>The user presses one of the dialog's buttons: the dialog closes and the button's listener runs.</summary>
        public void Press(DialogButtonType which)
        {
            Dismiss();
            listeners.GetValueOrDefault((int)which)?.Invoke(this, new DialogClickEventArgs((int)which));
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        /// <summary>
        /// The callBack is never called in this stub, unlike Android, which calls it when the user
        /// sets a date.
        /// </summary>
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            DatePicker = new Android.Widget.DatePicker(context) { DateTime = new DateTime(year, monthOfYear + 1, dayOfMonth) };
        }

        public Android.Widget.DatePicker DatePicker { get; }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date) { Date = date; }
            public DateTime Date { get; }
        }
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId;
        public string Text;
        public PendingIntent ContentIntent;
    }

    /// <summary>Keeps the channels and the notifications posted, as the status bar would show them.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        public Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();
        public Dictionary<int, Notification> Active { get; } = new Dictionary<int, Notification>();
        public void CreateNotificationChannel(NotificationChannel channel) => Channels[channel.Id] = channel;
        public void Notify(int id, Notification notification) => Active[id] = notification;
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 134217728, Immutable = 67108864, OneShot = 1073741824 }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }
        public Intent Intent { get; }
        /// <summary>
        /// The request code and flags are ignored and each call makes a new object, unlike Android,
        /// where they select and update an existing pending intent.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
        public string DataPathPrefix { get; set; }
        public bool AutoVerify { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class UsesPermissionAttribute : Attribute
    {
        public UsesPermissionAttribute() { }
        public UsesPermissionAttribute(string name) { Name = name; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class UsesFeatureAttribute : Attribute
    {
        public UsesFeatureAttribute(string name) { Name = name; }
        public string Name { get; set; }
        public bool Required { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ICollection<string> KeySet() => values.Keys;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
        public void PutBoolean(string key, bool value) => values[key] = value;
        public bool GetBoolean(string key) => values.TryGetValue(key, out var v) && v is bool b && b;

        public Java.Lang.Object Get(string key)
        {
            if (!values.TryGetValue(key, out var v) || v == null)
                return null;
            // A bool stored by PutBoolean comes back as a Java string, unlike Android, which gives
            // a Java Boolean.
            return v as Java.Lang.Object ?? new Java.Lang.String(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

    public static class Build
    {
        /// <summary>
        /// Fixed in this stub, unlike Android, which gives the device maker; Model here is the host
        /// machine's name.
        /// </summary>
        public static readonly string Manufacturer = "unknown";
        public static readonly string Model = Environment.MachineName;

        public static class VERSION
        {
            // The host plays a device on Android 13.
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
            public static readonly string Release = "13";
        }
    }

    /// <summary>The UI thread's message queue: one thread that runs each posted action in turn.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        readonly System.Collections.Concurrent.BlockingCollection<Action> queue = new System.Collections.Concurrent.BlockingCollection<Action>();
        System.Threading.Thread thread;

        public static Looper MainLooper { get; private set; } = new Looper();
        /// <summary>A fresh main looper: the host runs the app again in the same process, as in a new one.</summary>
        public static void PrepareMainLooper() => MainLooper = new Looper();
        /// <summary>
        /// Only the main looper exists in this stub, so every other thread gets null, even one that
        /// Android would give its own looper.
        /// </summary>
        public static Looper MyLooper() => MainLooper.IsCurrentThread ? MainLooper : null;

        public bool IsCurrentThread => System.Threading.Thread.CurrentThread == thread;
        public System.Threading.Thread Thread => thread;

        /// <summary>Turns the calling thread into the UI thread and runs its queue until Quit. As on the device,
        /// awaits on the UI thread continue on it (the thread's SynchronizationContext posts here).</summary>
        public void Loop()
        {
            thread = System.Threading.Thread.CurrentThread;
            System.Threading.SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
                action();
        }

        sealed class LooperSynchronizationContext : System.Threading.SynchronizationContext
        {
            readonly Looper looper;
            public LooperSynchronizationContext(Looper looper) { this.looper = looper; }

            public override void Post(System.Threading.SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override void Send(System.Threading.SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using (var done = new System.Threading.ManualResetEventSlim())
                {
                    System.Exception error = null;
                    looper.Post(() =>
                    {
                        try { d(state); }
                        catch (System.Exception e) { error = e; }
                        finally { done.Set(); }
                    });
                    done.Wait();
                    if (error != null)
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
                }
            }

            public override System.Threading.SynchronizationContext CreateCopy() => this;
        }

        /// <summary>Queues the action for the UI thread; once the looper has quit it is dropped, as Handler.post does.</summary>
        public bool Post(Action action)
        {
            try
            {
                queue.Add(action);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
        public void Quit() => queue.CompleteAdding();
    }

    public interface IBinder : IJavaObject { }

    public interface IParcelable : IJavaObject
    {
        int DescribeContents();
        void WriteToParcel(Parcel dest, [GeneratedEnum] ParcelableWriteFlags flags);
    }

    public interface IParcelableCreator : IJavaObject
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }

    [Flags]
    public enum ParcelableWriteFlags { None = 0, ReturnValue = 1 }

    public sealed class Parcel : Java.Lang.Object { }
}
