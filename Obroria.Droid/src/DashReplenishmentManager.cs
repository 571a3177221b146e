/*
 * Opens Dash Replenishment partner pages for a robot model through a view intent. Each public Open
 * method passes a page name to one shared builder. The builder checks afresh whether the Alexa app
 * package is installed, picks the Alexa web base or the DRS web fallback, and then appends the
 * page name, vendor code and model id. No state is kept beyond the activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Obroria.Droid;
using Obroria.RobotCore.DashReplenishment;
using StructuredLogging;
using Xamarin.Forms.Platform.Android;

namespace Obroria.Droid
{
    public class DashReplenishmentManager : IDashReplenishmentManager
    {
        private Activity _activity;
        const string AlexaPackage = "com.amazon.dee.app";

        const string VendorCode = "VENDOR_CODE";
        const string AlexaBaseUrl = "https://alexa.amazon.com/spa/index.html#v2/drs/partner/page";
        const string DrsFallbackUrl = "https://drs-web.amazon.com/drs/partner/page";

        const string DeviceListPageName = "dart_device_list";
        const string DartLandingPageName = "dart_landing";
        const string SettingsPageName = "settings";
        const string InventoryManagementPageName = "inventory_management";

        public DashReplenishmentManager(Activity activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// Only model 2554 is rewritten, to 2554-ALEXA; every other value, null included, passes
        /// through unchanged.
        /// </summary>
        string GetModelId(string modelNumber) {
            if (modelNumber == "2554") {
                return "2554-ALEXA";
            }
            return modelNumber;
        }

        /// <summary>
        /// The package manager throws NameNotFoundException for an absent package, and that becomes
        /// false.
        /// </summary>
        bool IsAlexaAppInstalled()
        {
            try
            {
                _activity.PackageManager.GetPackageInfo(AlexaPackage, PackageInfoFlags.Activities);
                return true;
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// The pages open from a model number alone, so there is nothing to prepare on the phone.
        /// </summary>
        public System.Threading.Tasks.Task SetupAsync() => System.Threading.Tasks.Task.CompletedTask;

        public void OpenSettings(string modelNumber)
        {
            OpenPage(SettingsPageName, modelNumber);
        }

        public void OpenDartManagementPage(string modelNumber)
        {
            OpenPage(DartLandingPageName, modelNumber);
        }

        public void OpenInventoryManagementPage(string modelNumber)
        {
            OpenPage(InventoryManagementPageName, modelNumber);
        }

        private void OpenPage(string pageName, string modelNumber)
        {
            var intentUrl = Uri.Parse("");

            if (IsAlexaAppInstalled()) {
                StructuredLogger.Debug("Alexa app is installed!");
                // OpenSettings("2554") with the app installed gives
                // .../index.html#v2/drs/partner/page/settings?vendorCode=VENDOR_CODE&modelId=2554-ALEXA;
                // here the page and query sit inside the URI fragment, unlike in the fallback URL.
                intentUrl = Uri.Parse($"{AlexaBaseUrl}/{pageName}?vendorCode={VendorCode}&modelId={GetModelId(modelNumber)}");
            }
            else
            {
                StructuredLogger.Debug("Alexa app not installed");
                intentUrl = Uri.Parse($"{DrsFallbackUrl}/{pageName}?vendorCode={VendorCode}&modelId={GetModelId(modelNumber)}");
            }

            StructuredLogger.Debug($"StartActivity({nameof(Intent.ActionView)}, {intentUrl})");
            // The system picks the app that handles the URL, and the held activity starts it.
            _activity.StartActivity(new Intent(Intent.ActionView, intentUrl));
        }
    }
}
