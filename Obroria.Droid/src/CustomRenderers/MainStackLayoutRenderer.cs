/*
 * Adds the Android status bar and action bar heights to the top padding of a MainStackLayout,
 * depending on its AndroidUsesStatusBarPadding and AndroidUsesToolBarPadding flags. The padding is
 * applied on the first attach and again whenever either flag changes. Heights are read in pixels
 * from the system resources and the theme. They are then converted to device-independent units,
 * which is what Xamarin.Forms padding uses.
 */
using Android.Content;
using Android.Util;
using Obroria.Controls;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.MainStackLayout), typeof(Obroria.Droid.CustomRenderers.MainStackLayoutRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class MainStackLayoutRenderer : ViewRenderer
    {
        private Context context;

        public MainStackLayoutRenderer(Context context) : base(context) 
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null || Element == null)
                return;

            SetLayoutPadding();
        }

        private void SetLayoutPadding()
        {
            var panel = Element as MainStackLayout;
            if (panel != null)
            {
                var panelPadding = panel.Padding;
                // Total extra top inset; stays 0 when neither flag is set.
                double toolBarHeight = 0;

                if (panel.AndroidUsesStatusBarPadding)
                    toolBarHeight = GetStatusBarHeight();

                if (panel.AndroidUsesToolBarPadding)
                    toolBarHeight += GetActionBarHeight();
                
                // Adds the inset to the current top padding and keeps the other sides; example:
                // top 10 with a status bar of 24 and an action bar of 56 becomes 90.
                panel.Padding = new Thickness(panelPadding.Left, panelPadding.Top + toolBarHeight, panelPadding.Right, panelPadding.Bottom);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == MainStackLayout.AndroidUsesToolBarPaddingProperty.PropertyName ||
                e.PropertyName == MainStackLayout.AndroidUsesStatusBarPaddingProperty.PropertyName)
                SetLayoutPadding();
        }

        private double GetActionBarHeight()
        {
            var value = new TypedValue();
            // Resolves the theme's actionBarSize attribute; if the theme does not define it, the
            // height counts as 0.
            if (context.Theme.ResolveAttribute(Android.Resource.Attribute.ActionBarSize, value, true))
                return context.FromPixels(TypedValue.ComplexToDimensionPixelSize(value.Data, Android.Content.Res.Resources.System.DisplayMetrics));           

            return 0;
        }

        private double GetStatusBarHeight()
        {
            // Looks up the framework dimension by name; GetIdentifier returns 0 when it is absent,
            // and the height is then 0.
            var statusBarHeightID = Android.Content.Res.Resources.System.GetIdentifier("status_bar_height", "dimen", "android");
            if (statusBarHeightID > 0)               
                return context.FromPixels(Android.Content.Res.Resources.System.GetDimensionPixelSize(statusBarHeightID));

            return 0;
        }
    }
}
