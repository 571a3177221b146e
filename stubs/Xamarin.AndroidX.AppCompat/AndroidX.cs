// Stand-in for Xamarin.AndroidX (Core, AppCompat, Fragment): the compat helpers hand on to the platform stand-in
// (permissions from the manifest, drawables from the app's resources); widgets are plain views.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace AndroidX.Core.App
{
    public class ActivityCompat : AndroidX.Core.Content.ContextCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
            => activity.RequestPermissions(permissions, requestCode);

        public static bool ShouldShowRequestPermissionRationale(Activity activity, string permission)
            => activity.ShouldShowRequestPermissionRationale(permission);
    }

    public class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();
            int smallIcon;
            bool autoCancel;

            public Builder(Context context, string channelId) { notification.ChannelId = channelId; }

            public Builder SetSmallIcon(int icon) { smallIcon = icon; return this; }
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { this.autoCancel = autoCancel; return this; }
            /// <summary>
            /// The small icon and the auto-cancel flag are stored but never put on the
            /// notification; the AndroidX builder applies both, so there a tap on the notification
            /// dismisses it.
            /// </summary>
            public Notification Build() => notification;
        }
    }
}

namespace AndroidX.Core.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        public static Permission CheckSelfPermission(Context context, string permission)
            => context.PackageManager.CheckPermission(permission, context.PackageName);

        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id, null);
    }
}

namespace AndroidX.Core.Widget
{
    public class TextViewCompat : Java.Lang.Object
    {
        public const int AutoSizeTextTypeUniform = 1;

        /// <summary>
        /// Does nothing here; AndroidX turns on uniform text auto-sizing for the view.
        /// </summary>
        public static void SetAutoSizeTextTypeWithDefaults(TextView textView, int autoSizeTextType) { }
    }

    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
    }
}

namespace AndroidX.Core.View
{
    public class ViewCompat : Java.Lang.Object
    {
    }
}

namespace AndroidX.Fragment.App
{
    public class FragmentActivity : Activity { }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit);
        public abstract FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit);
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity { }
}

namespace AndroidX.AppCompat.Widget
{
    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context) : base(context) { }
    }

    /// <summary>
    /// Derives from ImageView; the AndroidX AppCompatImageButton is an ImageButton.
    /// </summary>
    public class AppCompatImageButton : ImageView
    {
        public AppCompatImageButton(Context context) : base(context) { }
    }

    public class AppCompatImageView : ImageView
    {
        public AppCompatImageView(Context context) : base(context) { }
    }

    public class AppCompatTextView : TextView
    {
        public AppCompatTextView(Context context) : base(context) { }
    }

    public class LinearLayoutCompat : ViewGroup
    {
        public LinearLayoutCompat(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class Toolbar : ViewGroup
    {
        class ToolbarMenu : Java.Lang.Object, IMenu
        {
            public int Size() => 0;
            public IMenuItem GetItem(int index) => throw new IndexOutOfRangeException();
        }

        public Toolbar(Context context) : base(context) { }
        public int ContentInsetStartWithNavigation { get; set; }
        public IMenu Menu { get; } = new ToolbarMenu();
        /// <summary>
        /// Ignores the colour; the AndroidX toolbar sets its title text to it.
        /// </summary>
        public void SetTitleTextColor(Android.Graphics.Color color) { }
    }
}
