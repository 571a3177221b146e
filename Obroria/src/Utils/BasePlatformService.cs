/*
 * Maps the Xamarin.Forms runtime platform string to PlatformOS, and leaves the default font family
 * and font scale for each platform to subclasses.
 */
using Xamarin.Forms;

namespace Obroria.Utils
{
    public abstract class BasePlatformService : IPlatformService
    {
        public PlatformOS GetPlatform()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return PlatformOS.iOS;
                case Device.Android:
                    return PlatformOS.Android;
                // Any runtime other than iOS or Android falls to Unknown.
                default:
                    return PlatformOS.Unknown;
            }
        }

        public abstract string GetPlatformDefaultFontFamily();

        public abstract float GetPlatformFontScale();
    }
}
