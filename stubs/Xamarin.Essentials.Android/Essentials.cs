// Stand-in for Xamarin.Essentials on Android: device, display, app, permission, launcher, browser, e-mail and
// main-thread members, answered from the Android host stand-in (its display metrics, manifest permissions, package
// and activity start) and from Xamarin.Forms' main-thread dispatcher.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using AndroidApplication = Android.App.Application;
using AndroidUri = Android.Net.Uri;

namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        /// <summary>In pixels.</summary>
        public double Width { get; }

        /// <summary>In pixels.</summary>
        public double Height { get; }

        public double Density { get; }

        public override string ToString() => $"Width: {Width}, Height: {Height}, Density: {Density}";
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo
        {
            get
            {
                var metrics = AndroidApplication.Context.Resources.DisplayMetrics;
                return new DisplayInfo(metrics.WidthPixels, metrics.HeightPixels, metrics.Density);
            }
        }
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name ?? string.Empty;
        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);
        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        readonly string name;

        DeviceIdiom(string name) => this.name = name;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public bool Equals(DeviceIdiom other) => name == other.name;
        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name ?? string.Empty;
        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);
        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        /// <summary>The host is a phone-sized screen.</summary>
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }

    public static class AppInfo
    {
        public static string PackageName => AndroidApplication.Context.PackageName;
    }

    // The values are the package's, which the app's compiled code carries.
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4
    }

    public static class Permissions
    {
        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().CheckStatusAsync();

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => new TPermission().RequestAsync();

        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();
            public abstract Task<PermissionStatus> RequestAsync();
        }

        /// <summary>A permission made of Android permissions: granted when the phone grants each of them.</summary>
        public abstract class BasePlatformPermission : BasePermission
        {
            public virtual string[] RequiredPermissions => new string[0];

            public override Task<PermissionStatus> CheckStatusAsync()
            {
                var context = AndroidApplication.Context;
                var granted = RequiredPermissions.All(p => context.PackageManager.CheckPermission(p, context.PackageName) == Permission.Granted);
                return Task.FromResult(granted ? PermissionStatus.Granted : PermissionStatus.Denied);
            }

            // The phone answers a request as it answers a check: what the app's manifest declares is granted.
            public override Task<PermissionStatus> RequestAsync() => CheckStatusAsync();
        }

        public class LocationWhenInUse : BasePlatformPermission
        {
            public override string[] RequiredPermissions => new[] { "android.permission.ACCESS_FINE_LOCATION" };
        }
    }

    public static class Launcher
    {
        /// <summary>
        /// Only checks that the string parses as an absolute URI; Essentials asks Android whether
        /// any activity can handle the view intent, so a URI with no handler gives true here but
        /// false there.
        /// </summary>
        public static Task<bool> CanOpenAsync(string uri) => Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out _));

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Start(new Intent(Intent.ActionView, AndroidUri.Parse(uri.AbsoluteUri)));
            return Task.CompletedTask;
        }

        // The host's activity start delivers the intent: to the app's own activity whose filter takes it, else to
        // another app.
        internal static void Start(Intent intent) => ((Context)Platform.CurrentActivity ?? AndroidApplication.Context).StartActivity(intent);
    }

    public static class Browser
    {
        /// <summary>
        /// Opens the address with a plain view intent, as the launcher does; Essentials on Android
        /// shows the page in a custom tab by default.
        /// </summary>
        public static Task OpenAsync(Uri uri) => Launcher.OpenAsync(uri);
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        /// <summary>Hands the message to the phone's mail app as a mailto: address.</summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            var uri = "mailto:" + string.Join(",", message.To ?? new List<string>())
                + "?subject=" + Uri.EscapeDataString(message.Subject ?? "") + "&body=" + Uri.EscapeDataString(message.Body ?? "");
            Launcher.Start(new Intent("android.intent.action.SENDTO", AndroidUri.Parse(uri)));
            return Task.CompletedTask;
        }
    }

    public static class MainThread
    {
        public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
        {
            var done = new TaskCompletionSource<object>();
            // Always posts, even when called on the main thread; Essentials runs the function at
            // once in that case, so here it starts only after the current main-thread work
            // returns.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await funcTask();
                    done.SetResult(null);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }
    }
}
