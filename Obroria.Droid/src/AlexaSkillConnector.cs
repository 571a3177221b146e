/*
 * Sends the user to an Alexa skill page. If the Alexa app package is present, a view intent opens
 * the skill's beta web link; otherwise it opens that package's Play Store listing. The check runs
 * afresh on each call.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Obroria.Droid;
using Obroria.RobotCore.Pairing;
using StructuredLogging;
using Xamarin.Forms.Platform.Android;

namespace Obroria.Droid
{
    public class AlexaSkillConnector : IAlexaSkillConnector
    {
        private const string AlexaPackage = "com.amazon.dee.app";
        private readonly Activity _activity;
        private string AlexaPlayUrl => "https://play.google.com/store/apps/details?id=" + AlexaPackage;

        public AlexaSkillConnector(Activity activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// The package manager throws NameNotFoundException for an absent package, and that becomes
        /// false; any successful lookup means installed.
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

        public void ConnectAlexaSkill(string skillId)
        {
            var intentUrl = Uri.Parse("");

            if (IsAlexaAppInstalled()) {
                StructuredLogger.Debug("Alexa app is installed!");
                // The skill id is appended unescaped after the fragment marker, so id abc yields
                // ...#skills/beta/abc.
                intentUrl = Uri.Parse("https://alexa.amazon.com/spa/index.html#skills/beta/" + skillId);
            }
            else
            {
                StructuredLogger.Debug("Alexa app not installed");
                intentUrl = Uri.Parse(AlexaPlayUrl);
            }

            StructuredLogger.Debug($"StartActivity({nameof(Intent.ActionView)}, {intentUrl})");
            // The system picks whichever app handles the URL, and the held activity starts it.
            _activity.StartActivity(new Intent(Intent.ActionView, intentUrl));
        }
    }
}
