/*
 * Non-exported service bound to Firebase's instance-ID event. On each token refresh it reads the
 * current push token, logs it at debug level and stores it in Settings.PushNotificationToken.
 */
using Android.App;
using Android.Util;
using Firebase.Iid;
using Obroria.Utils;

namespace Obroria.Droid.Notifications
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FirebaseIIDService : FirebaseInstanceIdService
    {
        const string TAG = "FirebaseIIDService";

        public override void OnTokenRefresh()
        {
            string refreshedToken = FirebaseInstanceId.Instance.Token;
            Log.Debug(TAG, "Refreshed token: " + refreshedToken);
            Settings.PushNotificationToken = refreshedToken;
        }
    }
}
