// Stand-in for MR.Gestures (Android): the license key the app sets; gestures come from the shared MR.Gestures stand-in.
namespace MR.Gestures.Android
{
    public static class Settings
    {
        public static string LicenseKey { get; set; }
    }
}
