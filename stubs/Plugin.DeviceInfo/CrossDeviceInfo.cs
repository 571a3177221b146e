// Stand-in for Xam.Plugin.DeviceInfo: the device's OS version and the app's version and build from its package.
using System;
using Android.OS;

namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        string Version { get; }
        string AppVersion { get; }
        string AppBuild { get; }
        string Model { get; }
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static Abstractions.IDeviceInfo Current { get; } = new DeviceInfoImplementation();
    }

    class DeviceInfoImplementation : Abstractions.IDeviceInfo
    {
        static Android.Content.PM.PackageInfo Package
            => Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0);

        public string Version => Build.VERSION.Release;
        public string AppVersion => Package.VersionName;
        public string AppBuild => Package.VersionCode.ToString();
        public string Model => Build.Model;
    }
}
