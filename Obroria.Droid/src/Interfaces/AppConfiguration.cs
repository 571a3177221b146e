/*
 * Reads a value from the <meta-data> entries of this app's manifest by asking PackageManager for
 * its application info with MetaData included. Any null along the chain, or a missing key, gives
 * null.
 */
using Android.Content;
using Obroria.Utils;

namespace Obroria.Droid.Interfaces
{
    public class AppConfiguration : BaseAppConfiguration
    {
        protected override string GetConfigFor(string key)
        {
            var ai = Android.App.Application.Context?.PackageManager?
                .GetApplicationInfo(
                Android.App.Application.Context?.PackageName,
                Android.Content.PM.PackageInfoFlags.MetaData);
            return ai?.MetaData?.Get(key)?.ToString();
        }
    }
}
