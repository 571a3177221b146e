// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init installs the platform services Xamarin.Forms needs to run
// here: the one UI thread (the host's Looper) that BeginInvokeOnMainThread and timers run on, Android's named font
// sizes, the device's screen, streams and the app's isolated storage, and the system styles that `new Application()`
// asks DependencyService for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals) { }
    }

    public static class Forms
    {
        static IReadOnlyList<string> flags = new List<string>();

        // Forms' state lasts as long as the process, which the host's main looper stands for: a new looper (the app
        // opened again) starts uninitialized.
        static Looper initializedOn;

        public static Context Context { get; private set; }
        public static bool IsInitialized => initializedOn == Looper.MainLooper;

        public static void SetFlags(params string[] flags)
        {
            if (IsInitialized)
                throw new InvalidOperationException("SetFlags must be called before Init");
            Forms.flags = flags.ToList();
        }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
                return;
            Device.SetFlags(flags);
            Device.SetIdiom(TargetIdiom.Phone);
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo(activity);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            // Only ExportRenderer attributes are registered; Forms' Init on Android also registers
            // cell and image-source handler attributes.
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            initializedOn = Looper.MainLooper;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    class AndroidPlatformServices : IPlatformServices
    {
        static Looper Ui => Looper.MainLooper;

        public bool IsInvokeRequired => !Ui.IsCurrentThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light; Forms on Android reads the theme from the system's night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => Ui.Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
            => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        // Android's sizes in sp, as Xamarin.Forms gives them on a phone.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return typeof(Button).IsAssignableFrom(targetElementType) ? 14 : 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();

        public void OpenUriAction(Uri uri)
            => Forms.Context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => Ui.Post(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication() => (Forms.Context as global::Android.App.Activity)?.Finish();

        // No native view measures anything on this host.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }

    class AndroidTicker : Ticker
    {
        Timer timer;

        /// <summary>
        /// Ticks from a fixed 16 ms thread timer posted to the main looper; Forms on Android ticks
        /// from a ValueAnimator, in step with the screen's frames.
        /// </summary>
        protected override void EnableTimer()
            => timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    class AndroidDeviceInfo : DeviceInfo
    {
        readonly global::Android.Util.DisplayMetrics metrics;

        public AndroidDeviceInfo(Context context)
        {
            metrics = context.Resources.DisplayMetrics;
            // Set once and never changed; Forms on Android updates the orientation when the device
            // rotates.
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(metrics.WidthPixels, metrics.HeightPixels);
        public override Size ScaledScreenSize => new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
        public override double ScalingFactor => metrics.Density;
    }

    /// <summary>The app's private files directory, as Android gives each app one.</summary>
    class IsolatedStorage : IIsolatedStorageFile
    {
        static readonly string root = Path.Combine(
            global::Android.App.Application.Context.PackageManager.GetApplicationInfo(global::Android.App.Application.Context.PackageName, 0).DataDir, "files");

        static string Full(string path) => Path.Combine(root, path);

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    /// <summary>Device.Styles as the Android platform defines them.</summary>
    class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            void Add(string key, NamedSize size, Color color) => dictionary[key] = new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) },
                    new Setter { Property = Label.TextColorProperty, Value = color },
                },
            };
            // Fixed sizes and colours; Forms on Android builds these styles from the current
            // theme's text appearances, so there they follow the theme.
            Add(Device.Styles.TitleStyleKey, NamedSize.Title, Color.Black);
            Add(Device.Styles.SubtitleStyleKey, NamedSize.Subtitle, Color.Black);
            Add(Device.Styles.BodyStyleKey, NamedSize.Body, Color.Black);
            Add(Device.Styles.CaptionStyleKey, NamedSize.Caption, Color.Gray);
            Add(Device.Styles.ListItemTextStyleKey, NamedSize.Medium, Color.Black);
            Add(Device.Styles.ListItemDetailTextStyleKey, NamedSize.Small, Color.Gray);
            return dictionary;
        }
    }
}
