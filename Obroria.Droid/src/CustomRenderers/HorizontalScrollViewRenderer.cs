/*
 * Renders HorizontalScrollView with the stock scroll view renderer and calls the element's Render
 * on each attach. Whenever any element property changes, it turns off both scroll bars on the
 * first native child. The property handler is subscribed on a first attach, removed from the old
 * element on a re-attach, and removed again when the view leaves the window.
 */
using Android.Content;
using Obroria.Controls;
using System.ComponentModel;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.HorizontalScrollView), typeof(Obroria.Droid.CustomRenderers.HorizontalScrollViewRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class HorizontalScrollViewRenderer : ScrollViewRenderer
    {
        HorizontalScrollView _element;

        public HorizontalScrollViewRenderer(Context context) : base(context) {}

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            // Null on detach or when the new element is not a HorizontalScrollView, in which case
            // Render is skipped.
            _element = e.NewElement as HorizontalScrollView;

            _element?.Render();

            if (e.OldElement != null)
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;

            if (e.OldElement != null || Element == null)
                return;

            // Reached only when there was no previous element.
            _element.PropertyChanged += OnElementPropertyChanged;
        }

        protected void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on every property change of the element; the child at index 0 is touched only
            // when one exists.
            if (ChildCount > 0)
            {
                GetChildAt(0).HorizontalScrollBarEnabled = false;
                GetChildAt(0).VerticalScrollBarEnabled = false;
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            _element.PropertyChanged -= OnElementPropertyChanged;
        }
    }
}
