// Stand-in for Rg.Plugins.Popup's Android renderer: a page renderer for popup pages.
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace Rg.Plugins.Popup.Droid.Renderers
{
    public class PopupPageRenderer : PageRenderer
    {
        public PopupPageRenderer(Context context) : base(context) { }
    }
}
