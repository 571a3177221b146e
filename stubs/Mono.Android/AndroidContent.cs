// Stand-in for Mono.Android (Android.App, Android.Content, Android.OS): the application, its context and activities
// as the host runs them. The package manager reads the app's AndroidManifest.xml (package, version, <meta-data>,
// activities); system services are plain stand-ins of this machine's state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// Answers context, preferences, package and resource queries from the app's manifest, its
    /// generated Resource class and files on the host instead of from a device. A Context forwards
    /// these queries to its application context, which holds the package manager, resources,
    /// services and preferences.
    /// </summary>
    public class Context : Java.Lang.Object
    {
        public Context() { }
        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public const string WifiService = "wifi";
        public const string ConnectivityService = "connectivity";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string InputMethodService = "input_method";

        public virtual Context ApplicationContext => this;
        public virtual PM.PackageManager PackageManager => ApplicationContext == this ? null : ApplicationContext.PackageManager;
        public virtual string PackageName => PackageManager?.Manifest.PackageName;
        public virtual Res.Resources Resources => ApplicationContext == this ? null : ApplicationContext.Resources;
        public virtual Res.Resources.Theme Theme => Resources?.NewTheme();
        public virtual Res.AssetManager Assets => Resources?.Assets;

        public virtual Java.Lang.Object GetSystemService(string name) => ApplicationContext == this ? null : ApplicationContext.GetSystemService(name);
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => ApplicationContext == this ? null : ApplicationContext.RegisterReceiver(receiver, filter);
        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => ApplicationContext.UnregisterReceiver(receiver);
        /// <summary>
        /// The configuration is ignored and the same context comes back, unlike Android, which
        /// makes a new context with the overrides applied.
        /// </summary>
        public virtual Context CreateConfigurationContext(Res.Configuration overrideConfiguration) => this;
        public virtual void StartActivity(Intent intent) => ApplicationContext.StartActivity(intent);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => ApplicationContext.GetSharedPreferences(name, mode);
    }

    public enum FileCreationMode { Private = 0 }

    public interface ISharedPreferences : IJavaObject
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    /// <summary>An app's preferences file (shared_prefs/NAME.xml in its data directory), as Android keeps it.</summary>
    sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        readonly string path;
        readonly object gate = new object();

        public SharedPreferences(string path) { this.path = path; }

        Dictionary<string, string> Read()
        {
            if (!File.Exists(path))
                return new Dictionary<string, string>();
            // The file is read again on every call, unlike Android, which keeps the values in
            // memory after loading them once.
            return XDocument.Load(path).Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
        }

        public bool Contains(string key) { lock (gate) return Read().ContainsKey(key); }
        public string GetString(string key, string defValue) { lock (gate) return Read().TryGetValue(key, out var v) ? v : defValue; }
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly List<(string key, string value, bool remove)> changes = new List<(string, string, bool)>();

            public Editor(SharedPreferences owner) { this.owner = owner; }

            public ISharedPreferencesEditor PutString(string key, string value) { changes.Add((key, value, false)); return this; }
            public ISharedPreferencesEditor Remove(string key) { changes.Add((key, null, true)); return this; }
            /// <summary>
            /// Writes to disk before returning, unlike Android, whose Apply writes in the
            /// background.
            /// </summary>
            public void Apply() => Commit();

            public bool Commit()
            {
                lock (owner.gate)
                {
                    var values = owner.Read();
                    foreach (var (key, value, remove) in changes)
                        if (remove)
                            values.Remove(key);
                        else
                            values[key] = value;
                    Directory.CreateDirectory(Path.GetDirectoryName(owner.path));
                    new XDocument(new XElement("map", values.Select(kv => new XElement("string", new XAttribute("name", kv.Key), kv.Value)))).Save(owner.path);
                }
                return true;
            }
        }
    }

    public class ContextWrapper : Context
    {
        Context baseContext;
        public ContextWrapper() { }
        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public ContextWrapper(Context @base) { baseContext = @base; }
        public Context BaseContext => baseContext;
        protected virtual void AttachBaseContext(Context @base) { baseContext = @base; }
        public override Context ApplicationContext => baseContext?.ApplicationContext ?? this;
        public override PM.PackageManager PackageManager => baseContext?.PackageManager;
        public override Res.Resources Resources => baseContext?.Resources;
        public override Java.Lang.Object GetSystemService(string name) => baseContext?.GetSystemService(name);
        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => baseContext?.RegisterReceiver(receiver, filter);
        public override void UnregisterReceiver(BroadcastReceiver receiver) => baseContext?.UnregisterReceiver(receiver);
        public override void StartActivity(Intent intent) => baseContext?.StartActivity(intent);
        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => baseContext?.GetSharedPreferences(name, mode);
    }

    public class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";

        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = type; }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string DataString => Data?.ToString();
        public Type Component { get; }
        // A launch carries no extras; Android gives null then.
        public Android.OS.Bundle Extras => null;
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter() { }
        public IntentFilter(string action) { Actions.Add(action); }
        public List<string> Actions { get; } = new List<string>();
        public void AddAction(string action) => Actions.Add(action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ContentResolver : Java.Lang.Object
    {
        public const string SchemeAndroidResource = "android.resource";
    }

    public interface IDialogInterface : IJavaObject
    {
        void Dismiss();
    }

    public interface IDialogInterfaceOnShowListener : IJavaObject
    {
        void OnShow(IDialogInterface dialog);
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, MetaData = 128 }

    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName;
        public string VersionName;
        public int VersionCode;
        public ActivityInfo[] Activities;
        public ApplicationInfo ApplicationInfo;
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName;
        public string DataDir;
        public Android.OS.Bundle MetaData;
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string Name;
        public string Theme;
        public bool MainLauncher;
    }

    /// <summary>The app's manifest as the package manager holds it.</summary>
    public sealed class PackageManifest
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        readonly XElement root;

        readonly IReadOnlyDictionary<string, string> settings;

        /// <param name="settings">meta-data values that replace the manifest's (the host's own settings, such as a test's ports)</param>
        public PackageManifest(string path, IReadOnlyDictionary<string, string> settings = null)
        {
            root = XDocument.Load(path).Root;
            Path = path;
            this.settings = settings ?? new Dictionary<string, string>();
        }

        public string Path { get; }
        public string PackageName => (string)root.Attribute("package");
        public string VersionName => (string)root.Attribute(A + "versionName");
        public int VersionCode => (int?)root.Attribute(A + "versionCode") ?? 0;
        XElement Application => root.Element("application");

        public string Attribute(XElement e, string name) => (string)e.Attribute(A + name);

        public IEnumerable<XElement> Activities => Application?.Elements("activity") ?? Enumerable.Empty<XElement>();

        public IEnumerable<string> Permissions => root.Elements("uses-permission").Select(e => Attribute(e, "name"));

        public Android.OS.Bundle MetaData()
        {
            var bundle = new Android.OS.Bundle();
            foreach (var e in Application?.Elements("meta-data") ?? Enumerable.Empty<XElement>())
                bundle.PutString(Attribute(e, "name"), Attribute(e, "value"));
            foreach (var setting in settings)
                bundle.PutString(setting.Key, setting.Value);
            return bundle;
        }
    }

    public class PackageManager : Java.Lang.Object
    {
        public PackageManager(PackageManifest manifest) { Manifest = manifest; }

        public PackageManifest Manifest { get; }

        // The app's private data directory: ANDROID_HOST_DATA if set, else under the temp directory.
        internal string DataDir => Path.Combine(Environment.GetEnvironmentVariable("ANDROID_HOST_DATA") ?? Path.Combine(Path.GetTempPath(), "android-host"), Manifest.PackageName);

        /// <summary>
        /// Only the app's own package is known and any other name throws, unlike Android, which
        /// answers for every installed package; MainLauncher is never set on the activities given.
        /// </summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            Check(packageName);
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = Manifest.VersionName,
                VersionCode = Manifest.VersionCode,
                ApplicationInfo = GetApplicationInfo(packageName, flags),
                Activities = flags.HasFlag(PackageInfoFlags.Activities)
                    ? Manifest.Activities.Select(a => new ActivityInfo { Name = Manifest.Attribute(a, "name"), Theme = Manifest.Attribute(a, "theme") }).ToArray()
                    : null,
            };
        }

        public virtual PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

        public virtual ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            Check(packageName);
            // Meta-data values all come back as strings, unlike Android, which keeps numbers and
            // booleans from the manifest as such.
            return new ApplicationInfo { PackageName = packageName, DataDir = DataDir, MetaData = flags.HasFlag(PackageInfoFlags.MetaData) ? Manifest.MetaData() : null };
        }

        /// <summary>
        /// Granted whenever the manifest declares the permission, unlike Android, where a dangerous
        /// permission also needs the user's grant.
        /// </summary>
        public virtual Permission CheckPermission(string permName, string packageName)
            => Manifest.Permissions.Contains(permName) ? Permission.Granted : Permission.Denied;

        void Check(string packageName)
        {
            if (packageName != Manifest.PackageName)
                throw new NameNotFoundException(packageName);
        }

        public class NameNotFoundException : Android.Util.AndroidException
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object
    {
        public float FontScale = 1;
        public Java.Util.Locale Locale = Java.Util.Locale.Default;
    }

    public class AssetManager : Java.Lang.Object
    {
        readonly string root;
        public AssetManager(string root) { this.root = root; }

        public Stream Open(string fileName) => File.OpenRead(Path.Combine(root, fileName));
    }

    public class ColorStateList : Java.Lang.Object
    {
        ColorStateList(int color) { DefaultColor = color; }
        public int DefaultColor { get; }
        public static ColorStateList ValueOf(Android.Graphics.Color color) => new ColorStateList(color.ToArgb());
    }

    public class Resources : Java.Lang.Object
    {
        // The app's generated Resource class: its nested classes (Drawable, Layout, ...) hold the ids by name.
        readonly Type resourceClass;

        public Resources(Type resourceClass, string assetDir)
        {
            this.resourceClass = resourceClass;
            Assets = new AssetManager(assetDir);
        }

        public static Resources System { get; } = new Resources(null, null);

        public AssetManager Assets { get; }
        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = Android.Util.DisplayMetrics.Default();

        // The platform's own resources that apps look up by name, at their stock values (24dp status bar).
        const int StatusBarHeight = 0x01050000;

        /// <summary>
        /// defPackage is ignored and names match regardless of case, unlike Android, whose match is
        /// exact.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (resourceClass == null)
                return defType == "dimen" && name == "status_bar_height" ? StatusBarHeight : 0;
            // aapt names are the file names in lower case.
            foreach (var (type, field) in Ids())
                if (string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase) && string.Equals(type, defType, StringComparison.OrdinalIgnoreCase))
                    return (int)field.GetValue(null);
            return 0;
        }

        public string GetResourceEntryName(int resid) => Find(resid).field.Name;
        public string GetResourceTypeName(int resid) => Find(resid).type.ToLowerInvariant();
        public string GetResourcePackageName(int resid)
        {
            Find(resid);
            return Android.App.Application.Context?.PackageName;
        }

        public int GetDimensionPixelSize(int id)
        {
            // Only the status bar height is known and any other id throws, unlike Android, which
            // gives any dimension resource.
            if (id != StatusBarHeight)
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return (int)Math.Round(24 * DisplayMetrics.Density);
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => GetDrawable(id, null);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme)
        {
            Find(id);
            // Gives a blank drawable whatever the resource holds, unlike Android, which loads the
            // image.
            return new Android.Graphics.Drawables.Drawable();
        }

        public Theme NewTheme() => new Theme(this);

        IEnumerable<(string type, global::System.Reflection.FieldInfo field)> Ids()
        {
            if (resourceClass == null)
                yield break;
            foreach (var nested in resourceClass.GetNestedTypes())
                foreach (var field in nested.GetFields())
                    if (field.FieldType == typeof(int))
                        yield return (nested.Name == "Animation" ? "anim" : nested.Name, field);
        }

        (string type, global::System.Reflection.FieldInfo field) Find(int resid)
        {
            foreach (var id in Ids())
                if ((int)id.field.GetValue(null) == resid)
                    return id;
            throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));
        }

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }

        public class Theme : Java.Lang.Object
        {
            readonly Resources resources;
            internal Theme(Resources resources) { this.resources = resources; }

            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs)
            {
                // The one attribute asked is the action bar's height: 56dp as in the platform theme.
                if (resid != Android.Resource.Attribute.ActionBarSize)
                    return false;
                outValue.Data = Android.Util.TypedValue.CreateComplexDimension(56, Android.Util.ComplexUnitType.Dip);
                return true;
            }
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Attribute
        {
            public const int ActionBarSize = 16843499;
        }
    }

    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string Internet = "android.permission.INTERNET";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
