/*
 * Frame renderer that replaces the native background with the elipseshadow drawable resource each
 * time a new Frame element is attached.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Obroria.Droid.CustomRenderers.Droid;
using Xamarin.Forms.Platform.Android;

namespace Obroria.Droid.CustomRenderers
{
    public class FrameShadowRenderer : FrameRenderer
    {
        public FrameShadowRenderer(Context context) : base(context)
        {

        }

        public object Layer { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Frame> e)
        {
            base.OnElementChanged(e);

            // When the element is removed, NewElement is null and the background is left as it is.
            if (e.NewElement != null)
            {
                ViewGroup.SetBackgroundResource(Resource.Drawable.elipseshadow);
            }
        }
    }
}
