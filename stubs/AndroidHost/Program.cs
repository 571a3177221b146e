// Stand-in for the Android OS's part in running the app, and no more: it reads the app's AndroidManifest.xml, creates
// the application context and the launcher activity (MainActivity), and runs OnCreate, OnStart and OnResume on the one
// UI thread. It prints each activity as it is created, resumed and destroyed, the type of each page that appears, and
// each alert dialog the app shows (`alert: title: message [buttons]`), whose buttons a user (a test) presses.
// An intent the app starts goes to the app's activity whose intent filter takes it (as the OIDC and Auth0 callbacks
// do), else it is printed as handed to another app (the browser). On Ctrl+C or at the end of standard input the
// activity is finished: OnPause, OnStop and OnDestroy run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using var host = Host.Start(Console.Out);
            Console.CancelKeyPress += (s, e) =>
            {
                e.Cancel = true;
                host.Finish();
            };
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null) { }
                host.Finish();
            }) { IsBackground = true, Name = "stdin" }.Start();
            return host.WaitForExit();
        }
    }

    /// <summary>One run of the app: its application context, its activities and the UI thread they run on.</summary>
    public sealed class Host : IDisposable
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        readonly TextWriter output;
        readonly XElement manifest;
        readonly Assembly app;
        readonly Thread ui;
        readonly Looper looper;
        readonly ManualResetEventSlim exited = new ManualResetEventSlim();
        readonly List<Activity> activities = new List<Activity>();
        readonly List<AlertDialog> alerts = new List<AlertDialog>();
        Application application;
        int exitCode;

        Host(TextWriter output, string manifestPath, Assembly app, IReadOnlyDictionary<string, string> settings)
        {
            this.output = output;
            this.app = app;
            // A phone always has a locale: the machine's, or en-US where the machine has none.
            if (CultureInfo.CurrentCulture.Name == "")
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture
                    = CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            manifest = XDocument.Load(manifestPath).Root;
            Looper.PrepareMainLooper();
            looper = Looper.MainLooper;
            ui = new Thread(RunLooper) { Name = "main" };
            ui.Start();
            Post(() =>
            {
                application = Instrumentation.NewApplication(typeof(Application), manifestPath, FindResourceClass(), settings);
                application.ActivityRequested += intent => Post(() => Deliver(intent));
                application.DialogShown += dialog => ShowAlert((AlertDialog)dialog);
                application.OnCreate();
                var launcher = manifest.Element("application").Elements("activity").First(a => a.Elements("intent-filter")
                    .Any(f => f.Elements("category").Any(c => (string)c.Attribute(A + "name") == "android.intent.category.LAUNCHER")));
                Launch((string)launcher.Attribute(A + "name"), new Intent(Intent.ActionMain));
            });
        }

        /// <summary>Starts the app whose assembly is Obroria.Droid, with the manifest copied beside it. Settings replace the
        /// manifest's meta-data of the same name (a test points the app at its own servers this way).</summary>
        public static Host Start(TextWriter output, IReadOnlyDictionary<string, string> settings = null)
            => new Host(output, Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml"), Assembly.Load("Obroria.Droid"), settings);

        public Activity MainActivity => activities.FirstOrDefault();

        public void Post(Action action) => looper.Post(action);

        /// <summary>The alert dialogs on screen, the last shown on top (read on the UI thread).</summary>
        public IReadOnlyList<AlertDialog> Alerts => alerts.Where(a => a.IsShowing).ToList();

        /// <summary>The user presses the button of the top alert dialog that reads the text.</summary>
        public void PressAlertButton(string text) => Post(() =>
        {
            var alert = Alerts.Last();
            alert.Press(Buttons.First(b => alert.GetButton((int)b).Text == text));
        });

        static readonly DialogButtonType[] Buttons = { DialogButtonType.Negative, DialogButtonType.Neutral, DialogButtonType.Positive };

        void ShowAlert(AlertDialog alert)
        {
            alerts.RemoveAll(a => !a.IsShowing);
            alerts.Add(alert);
            var buttons = Buttons.Select(b => alert.GetButton((int)b).Text).Where(t => t != null).Select(t => $" [{t}]");
            output.WriteLine($"alert: {alert.Title}: {alert.Message}{string.Concat(buttons)}");
        }

        /// <summary>Creates the app's service whose intent filter takes the action, with the application as its context, as
        /// Android does when such an intent arrives (a push message reaches the messaging service so).</summary>
        public Service StartService(string action) => Instrumentation.NewService(app.GetTypes().First(t => typeof(Service).IsAssignableFrom(t)
            && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action))), application);

        /// <summary>The user leaves the app for good: the activities finish, top first.</summary>
        public void Finish() => Post(() =>
        {
            foreach (var activity in activities.AsEnumerable().Reverse().ToList())
                activity.Finish();
        });

        public int WaitForExit()
        {
            exited.Wait();
            return exitCode;
        }

        public void Dispose()
        {
            if (!exited.IsSet)
            {
                Finish();
                exited.Wait(TimeSpan.FromSeconds(30));
            }
        }

        void RunLooper()
        {
            try
            {
                looper.Loop();
            }
            catch (Exception e)
            {
                // An exception that reaches the UI thread's loop ends the app, as it does on a device.
                output.WriteLine("FATAL EXCEPTION: main");
                output.WriteLine(e);
                exitCode = 1;
            }
            exited.Set();
        }

        Type FindResourceClass()
        {
            Type[] types;
            try { types = app.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            return types.FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null);
        }

        Type FindActivityType(string name)
        {
            var type = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && (string.Equals(t.GetCustomAttribute<ActivityAttribute>()?.Name, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase)));
            return type ?? throw new InvalidOperationException($"Unable to find explicit activity class {{{name}}} in {app.GetName().Name}");
        }

        void Launch(string name, Intent intent)
        {
            var top = activities.LastOrDefault();
            var activity = Instrumentation.NewActivity(FindActivityType(name), application, intent);
            activity.Finished += (s, e) => Post(() => Destroy(activity));
            activities.Add(activity);
            if (top != null)
                Instrumentation.CallActivityOnPause(top);
            Instrumentation.CallActivityOnCreate(activity, null);
            output.WriteLine("activity: " + activity.GetType().FullName + " created");
            if (activities.Count == 1)
                WatchPages();
            // An activity that finishes in OnCreate (the callback activities do) is never started.
            if (activity.IsFinishing)
                return;
            Instrumentation.CallActivityOnStart(activity);
            Instrumentation.CallActivityOnResume(activity);
            output.WriteLine("activity: " + activity.GetType().FullName + " resumed");
            if (top != null)
                Instrumentation.CallActivityOnStop(top);
        }

        void Destroy(Activity activity)
        {
            var index = activities.IndexOf(activity);
            if (index < 0)
                return;
            var wasTop = index == activities.Count - 1;
            activities.RemoveAt(index);
            Instrumentation.CallActivityOnPause(activity);
            Instrumentation.CallActivityOnStop(activity);
            Instrumentation.CallActivityOnDestroy(activity);
            output.WriteLine("activity: " + activity.GetType().FullName + " destroyed");
            var top = activities.LastOrDefault();
            if (top != null && wasTop)
            {
                Instrumentation.CallActivityOnStart(top);
                Instrumentation.CallActivityOnResume(top);
            }
            else if (top == null)
                looper.Quit();
        }

        // The app's Forms pages: the one on screen now, then each that appears.
        void WatchPages()
        {
            var forms = Xamarin.Forms.Application.Current;
            if (forms == null)
                return;
            var shown = new List<Xamarin.Forms.Page>();
            for (var page = forms.MainPage; page != null; page = (page as Xamarin.Forms.IPageContainer<Xamarin.Forms.Page>)?.CurrentPage)
                output.WriteLine("page: " + page.GetType().FullName);
            forms.PageAppearing += (s, page) => output.WriteLine("page: " + page.GetType().FullName);
        }

        // Intent resolution: an explicit activity, else the app's activity whose filter takes the action and the data.
        void Deliver(Intent intent)
        {
            if (intent.Component != null)
            {
                Launch(intent.Component.FullName, intent);
                return;
            }
            var uri = intent.Data == null ? null : new Uri(intent.Data.ToString(), UriKind.RelativeOrAbsolute);
            var target = manifest.Element("application").Elements("activity").FirstOrDefault(a => a.Elements("intent-filter").Any(f =>
                f.Elements("action").Any(x => (string)x.Attribute(A + "name") == intent.Action)
                && f.Elements("data").Any(d => uri != null && uri.IsAbsoluteUri
                    && (string)d.Attribute(A + "scheme") == uri.Scheme
                    && ((string)d.Attribute(A + "host") ?? uri.Host) == uri.Host
                    && uri.AbsolutePath.StartsWith((string)d.Attribute(A + "pathPrefix") ?? "", StringComparison.Ordinal))));
            if (target != null)
                Launch((string)target.Attribute(A + "name"), intent);
            else
                output.WriteLine($"intent: {intent.Action} {intent.DataString} (handled outside the app)");
        }
    }
}
