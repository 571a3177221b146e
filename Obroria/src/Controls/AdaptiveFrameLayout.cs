/*
 * Gives a frame a different corner radius, margin and padding when the app's main page is at most
 * AdaptiveMaxWidth wide. A change to any of the four bindable properties and every size allocation
 * both run SetMargin and then SetCornerRadius. This rechecks the values against the page width
 * after layout as well as on binding updates. Margin and padding share one width check, so they
 * always switch together.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace Obroria.Controls
{
    public class AdaptiveFrameLayout : Frame
    {
        /// <summary>
        /// Int value assigned to Frame.CornerRadius on narrow pages; the default is 5.
        /// </summary>
        public static readonly BindableProperty AdaptiveCornerRadiusProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptiveCornerRadius",
                returnType: typeof(int),
                declaringType: typeof(AdaptiveButton),
                defaultValue: 5,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public int AdaptiveCornerRadius
        {
            get { return (int)GetValue(AdaptiveCornerRadiusProperty); }
            set { SetValue(AdaptiveCornerRadiusProperty, value); }
        }

        /// <summary>
        /// With the zero defaults, a narrow page sets both margin and padding to 0 even when only
        /// one of them was given an adaptive value, since SetMargin writes both.
        /// </summary>
        public static readonly BindableProperty AdaptiveMarginProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptiveMargin",
                returnType: typeof(Thickness),
                declaringType: typeof(AdaptiveButton),
                defaultValue: new Thickness(0),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public Thickness AdaptiveMargin
        {
            get { return (Thickness)GetValue(AdaptiveMarginProperty); }
            set { SetValue(AdaptiveMarginProperty, value); }
        }

        public static readonly BindableProperty AdaptivePaddingProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptivePadding",
                returnType: typeof(Thickness),
                declaringType: typeof(AdaptiveButton),
                defaultValue: new Thickness(0),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public Thickness AdaptivePadding
        {
            get { return (Thickness)GetValue(AdaptivePaddingProperty); }
            set { SetValue(AdaptivePaddingProperty, value); }
        }

        /// <summary>
        /// Inclusive limit on the page width: at exactly 320 the adaptive values still apply.
        /// </summary>
        public static readonly BindableProperty AdaptiveMaxWidthProperty =
            BindableProperty.CreateAttached(
                propertyName: "AdaptiveMaxWidth",
                returnType: typeof(double),
                declaringType: typeof(AdaptiveButton),
                defaultValue: 320.0,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnAdaptivePropertyChanged);

        public double AdaptiveMaxWidth
        {
            get { return (double)GetValue(AdaptiveMaxWidthProperty); }
            set { SetValue(AdaptiveMaxWidthProperty, value); }
        }

        private static void OnAdaptivePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (AdaptiveFrameLayout)bindable;

            control.SetMargin();
            control.SetCornerRadius();
        }

        /// <summary>
        /// Reapplying after the base allocation lets the adaptive values land once the main page
        /// has been measured.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            SetMargin();
            SetCornerRadius();
        }

        private void SetCornerRadius()
        {
            var width = Application.Current.MainPage?.Width ?? -1;

            // Width is -1 until the page is laid out, so that case is skipped here.
            if (width >= 0 && width <= AdaptiveMaxWidth)
            {
                CornerRadius = AdaptiveCornerRadius;
            }
        }

        /// <summary>
        /// Nothing here restores the frame's own margin, padding or radius if the page later
        /// becomes wider than the limit.
        /// </summary>
        private void SetMargin()
        {
            var width = Application.Current.MainPage?.Width ?? -1;

            if (width >= 0 && width <= AdaptiveMaxWidth)
            {
                Margin = AdaptiveMargin;
                Padding = AdaptivePadding;
            }
        }
    }
}
