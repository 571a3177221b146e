/*
 * Turns incoming Firebase data messages into local notifications. OnMessageReceived passes the
 * first data value to SendNotification. SendNotification builds an auto-cancelling notification on
 * the "obroria_notification_channel" channel that opens MainActivity when tapped.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using Firebase.Messaging;

namespace Obroria.Droid.Notifications
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FirebaseMessageService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            // Only the first value of the data map is used, in the map's enumeration order; a
            // message with no data or an empty value shows nothing.
            var firstMessageValue = message.Data?.Values?.FirstOrDefault();
            if (!string.IsNullOrEmpty(firstMessageValue))
            {
                SendNotification(firstMessageValue);
            }
        }

        public void SendNotification(string message)
        {
            var intent = new Intent(this, typeof(MainActivity));
            // Request code 0 with UpdateCurrent means every notification reuses and refreshes the
            // same PendingIntent.
            var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);

            var notificationBuilder = new NotificationCompat.Builder(this, "obroria_notification_channel")
                .SetSmallIcon(Resource.Drawable.ic_Logo)
                .SetContentIntent(pendingIntent)
                .SetContentText(message)
                .SetAutoCancel(true);

            // The id is the day, hour, minute, second and tenth of a second as digits, e.g. the
            // 14th at 09:05:07.3 gives 140905073. The largest possible value, 312359599, still
            // fits an int.
            var id = Java.Lang.Integer.ParseInt(DateTime.Now.ToString("ddHHmmssf"));
            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            notificationManager.Notify(id, notificationBuilder.Build());
        }
    }
}
