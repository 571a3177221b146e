/*
 * Scroll view renderer for HorizontalSnapScrollView. When an element is attached, it calls the
 * element's Render, subscribes to the element's property changes and turns off nested scrolling.
 * After each property change it hides both scroll bars on the first child view. The subscription
 * is removed when the old element is replaced and when the view is detached from the window.
 */
using System.ComponentModel;
using Android.Content;
using Obroria.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(Obroria.Controls.HorizontalSnapScrollView), typeof(Obroria.Droid.CustomRenderers.HorizontalSnapScrollViewRenderer))]

namespace Obroria.Droid.CustomRenderers
{
    public class HorizontalSnapScrollViewRenderer : ScrollViewRenderer
    {
        HorizontalSnapScrollView _element;

        public HorizontalSnapScrollViewRenderer(Context context) : base(context)
        { }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);
            _element = e.NewElement as HorizontalSnapScrollView;
            if (_element != null)
            {
                _element.Render();
            }

            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;
            }

            // The subscription below runs only on first attachment, when there is no previous
            // element and an element is present.
            if (e.OldElement != null || Element == null)
                return;

            _element.PropertyChanged += OnElementPropertyChanged;
            // Disables nested scrolling for this view, so its scrolls are not handed on to
            // nested-scrolling parents.
            NestedScrollingEnabled = false;
        }

        protected void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The first child exists only after content has been added, so the scroll bars are
            // hidden on that child rather than on the renderer.
            if (this.ChildCount > 0)
            {
                this.GetChildAt(0).HorizontalScrollBarEnabled = false;
                this.GetChildAt(0).VerticalScrollBarEnabled = false;
            }
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            // Removes the handler added on attachment, so the element no longer calls into a
            // detached renderer.
            _element.PropertyChanged -= OnElementPropertyChanged;
        }
    }
}
