using Android.Content;
using Obroria.Utils;

namespace Obroria.Droid.Interfaces
{
    public class AppVersion : IAppVersion
    {
        public string GetVersion()
        {
            Context context = Android.App.Application.Context;
            // Flags 0 request no extra package data.
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
        }

        public int GetBuild()
        {
            Context context = Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode;
        }

        public string GetVersionAndBuild()
        {
            return $"{GetVersion()}.{GetBuild()}";
        }
    }
}
